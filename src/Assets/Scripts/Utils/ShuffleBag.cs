/*
 * Hands out stored items in random order, with each pass returning every item once. Next picks a
 * random index below _currentPosition, swaps that item up to _currentPosition and shrinks the
 * range. When fewer than two slots remain, it returns the item at index 0 and restarts the range
 * over the whole list. Add also resets the range, so items added mid-pass rejoin the draw.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShuffleBag<T>
{
    List<T>   _data;
    T         _currentItem;
    int       _currentPosition = -1;

    public ShuffleBag(int initCapacity)
    {
        _data = new List<T>(initCapacity);
    }

    int Capacity
    {
        get { return _data.Capacity; }
    }

    public int Size { get { return _data.Count; } }

    public void Add(T item, int amount = 1)
    {
        for (int i = 0; i < amount; i++)
            _data.Add(item);
        _currentPosition = Size - 1;
    }

    public void Add(T[] items)
    {
        for (int i = 0; i < items.Length; i++)
            Add(items[i]);
    }

    public T Next()
    {
        // On an empty bag _currentPosition is -1, and reading _data[0] throws.
        if (_currentPosition < 1)
        {
            _currentPosition = Size - 1;
            _currentItem     = _data[0]; 
            return _currentItem;
        }

        // The int overload excludes the upper bound: with 4 items the first draw picks from slots
        // 0 to 2 and parks the result in slot 3.
        int  next        = Random.Range(0, _currentPosition);
        _currentItem     = _data[next];
        _data[next]      = _data[_currentPosition];
        _data[_currentPosition] = _currentItem;
        _currentPosition--;
        return _currentItem;
    }

    public override string ToString()
    {
        return _data.Count.ToString();
    }
}
