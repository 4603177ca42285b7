// DOTween replacement (outside code): tweens that the host's frame loop advances.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutQuad
    }

    public enum LoopType
    {
        Yoyo
    }

    public static class TweenShortcuts
    {
        public static TweenerCore DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return new TweenerCore(target, duration, p => target.position = Interpolation.Lerp(start, endValue, p));
        }

        public static TweenerCore DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 start = target.localScale;
            Vector3 end = new Vector3(endValue, endValue, endValue);
            return new TweenerCore(target, duration, p => target.localScale = Interpolation.Lerp(start, end, p));
        }

        public static TweenerCore DOText(this Text target, string endValue, float duration)
        {
            return new TweenerCore(target, duration, p => target.text = endValue.Substring(0, (int)(endValue.Length * p)));
        }

        public static TweenerCore DOFade(this Image target, float endValue, float duration)
        {
            float start = target.color.a;
            return new TweenerCore(target, duration, p => target.color = new Color { a = Interpolation.Lerp(start, endValue, p) });
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore
    {
        static readonly List<TweenerCore> _running = new List<TweenerCore>();
        readonly GameObject _target;
        readonly float _duration;
        readonly Action<float> _apply;
        /// <summary>
        /// An ease never set stays Linear here, unlike DOTween, whose default ease is OutQuad.
        /// </summary>
        Ease _ease;
        int _loops = 1;
        bool _yoyo;
        Action _onComplete;
        float _elapsed;

        public TweenerCore(Component target, float duration, Action<float> apply)
        {
            _target = target.gameObject;
            _duration = duration;
            _apply = apply;
            _running.Add(this);
        }

        public TweenerCore SetEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        public TweenerCore SetLoops(int loops, LoopType loopType)
        {
            _loops = loops;
            _yoyo = loopType == LoopType.Yoyo;
            return this;
        }

        public TweenerCore OnComplete(Action action)
        {
            _onComplete = action;
            return this;
        }

        internal static void UpdateAll(float deltaTime)
        {
            foreach (TweenerCore tween in _running.ToArray())
                tween.Update(deltaTime);
        }

        void Update(float deltaTime)
        {
            _elapsed += deltaTime;
            float position = _elapsed / _duration;
            bool complete = _loops >= 0 && position >= _loops;
            if (_target.Destroyed)
            {
                _running.Remove(this);
                return;
            }
            int loop = complete ? _loops - 1 : (int)position;
            float progress = complete ? 1 : position - loop;
            _apply(Interpolation.Evaluate(_ease, _yoyo && loop % 2 == 1 ? 1 - progress : progress));
            if (!complete)
                return;
            _running.Remove(this);
            _onComplete?.Invoke();
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public static class Interpolation
    {
        public static float Evaluate(Ease ease, float p)
        {
            if (ease == Ease.InOutQuad)
                return p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p);
            return p;
        }

        public static float Lerp(float from, float to, float p)
        {
            return from + (to - from) * p;
        }

        public static Vector3 Lerp(Vector3 from, Vector3 to, float p)
        {
            return new Vector3(Lerp(from.x, to.x, p), Lerp(from.y, to.y, p), Lerp(from.z, to.z, p));
        }
    }
}
