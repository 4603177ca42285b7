/*
 * Builds a short story one sentence per turn and types it into on-screen labels. Each TellStory
 * call first sends Mate to a path point. On arrival it advances CurrentTurn, draws a sentence from
 * the beginning, middle or ending bag, and swaps in the monster and character names fixed for this
 * run. It then tweens the sentence into the label for that turn. While a turn plays, _talking
 * blocks further calls; after the last turn the outro image fades in and a click loads scene 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class StoryMaster : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other objects can reach it from their Start or from later input
    /// handlers.
    /// </summary>
    public static StoryMaster Instance;
    public Text           StoryText;
    [Header("Storytelling Duration")]
    public float          BaseDuration;
    /// <summary>
    /// Extra random time as a fraction of BaseDuration: 0.5 with a base of 4 gives 4 to 6 seconds
    /// per sentence.
    /// </summary>
    [Range(0, 2)]
    public float          DurationRandom;
    [Header("Data")]
    public string[]       Monsters;
    public string[]       Characters;
    [Header("Labels")]
    public Text[]         Labels;
    public Scrollbar      Scrollbar;
    public int CurrentTurn { get; private set; }
    public bool Finished   { get; private set; }
    public bool Talking => _talking;

    [Header("Story")]
    public int StoryLength = 10;

    List<string> _monsters           = new List<string>();
    List<string> _characters         = new List<string>();
    ShuffleBag<string> _beginnings   = new ShuffleBag<string>(4);
    ShuffleBag<string> _stories      = new ShuffleBag<string>(32);
    ShuffleBag<string> _endings      = new ShuffleBag<string>(4);
    /// <summary>
    /// Null until the first sentence that contains a listed name; after that it stays fixed for the
    /// rest of the scene.
    /// </summary>
    string _currentMonster;
    string _currentCharacter;
    bool _talking;
    /// <summary>
    /// Set once the outro fade finishes; only then does a click return to scene 0.
    /// </summary>
    bool _outroSpawned;
    public Image Outro;
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        CurrentTurn = 0;
        _monsters.AddRange(Monsters);
        _characters.AddRange(Characters);
        // Each block is one '#'-separated string split into sentences and added through the array
        // overload of ShuffleBag.Add.
        _beginnings.Add((
            "Sin duda lo más sorprendente fue la aparición del primero.#" +
            "La sangre que manchaba sus zapatos ya no le molestaba.#" +
            "Morí y fue muy triste, los detalles no importan.#" +
            "La tormenta golpeó fuerte al barco y un grupo de tripulantes quedó a la deriva." 
            ).Split('#')
        );
        _stories.Add((
            "El Titán de Tortafritas era temible.#" +
            "Siguió irritándose aunque cada vez con menos descaro.#" +
            "A medida que comía las torta fritas El Titán de Tortafritas crecía en tamaño.#" +
            "El Guerrero desenvainó su espada de churro derramando dulce por doquier.#" +
            "Con un alarido cargó contra El Titán de Tortafritas.#" +
            "Luego no pudo evitar una caída estrepitosa al patinar.#" +
            "Al moverse notó un dolor punzante, una nueva herida, su tibia sobresalía atravezando carne y piel.#" +
            "Se limpió con un pañuelo y lo tiró en la cara de La Serpiente Gigante.#" +
            "Pensó para sus adentros: Tengo hambre.#" +
            "Con un rápido movimiento agarró la cabeza de La Serpiente Gigante incrustando sus pulgares en sus ojos.#" +
            "La Serpiente Gigante explotó en miles de gomitas, para lentamente regenerarse rodéandolo.#" +
            "Cuándo las alucinaciones se terminaron, se descubrió, horrorizado, comiendo el relleno de los almohadones.#" +
            "El sabor era mejor de lo que esperaba.#" +
            "Ayer tenía gusto a quemado, hoy vainilla, quejar, no se podía quejar.#" +
            "La Serpiente Gigante le dio un sonoro beso en la boca.#" +
            "Siguió acompañando a su mascota mientras ésta saltaba por el campo.#" +
            "A lo lejos, en el desierto, la cabeza de La Serpiente Gigante asomaba.#" +
            "Al ver el brillo ambar de los ojos de La Serpiente Gigante, fue consciente del rostro de dios que le dijo: Teme por tu vida hereje y desenvaina tu arma.#" +
            "Desevainó su arma y cortó la cabeza de La Serpiente Gigante. brotaron borbotones de chocolate.#" +
            "Una vez que acabó con su enemigo, se tranquilizó y dejó que la dulce lluvia lo bañase.#" +
            "Gocé de ese momento hasta el amanecer del día siguiente y con regocijo se levantó y salió de aquel lugar.#" +
            "Luego de esto, gritó y gritó: ¡Liberen al Tibet!#" +
            "El Capitán no pensó que la solución se encontraría debajo de su cama.#" +
            "La Cabeza del Mono era lo que estaba buscando.#" +
            "El Capitán ingresó su mano en La Cabeza del Mono, y vio sus ojos abrirse.#" +
            "Pero lo que verdaderamente lo sorprendió fue cuando La Cabeza del Mono rugió con furia.#" +
            "Comprendió entonces que ese era definitivamente la isla equivocada, sin dudarlo se dirigió a su nave.#" +
            "Se movió lentamente, pensando en la gran distancia que lo separaba de su objetivo.#" +
            "Apurado por llegar El Capitán resbaló golpeando con los controles.#" +
            "Había llegado a Space Jam, Jordan parecía esperarlo para jugar." 
            ).Split('#')
        );
        _endings.Add((
            "Ahora lo ve por un telescopio desde la ventana, todos se divierten.#" +
            "Con la imaginación pueden ser tortafritas también.#" +
            "Gritó a los cuatro vientos mientras la policía le disparaba.#" +
            "Victorioso se irguió y saludo a sus ancestros."
            ).Split('#')
        );
    }

    void Update()
    {
        if (_outroSpawned)
            if (Input.GetMouseButtonDown(0))
                SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Finds the first name from Monsters, in list order, that occurs in s. If no monster is locked
    /// yet, that name becomes the lock. Every occurrence of the found name is then replaced with
    /// the locked one; other listed names in the same sentence are left alone. Example: a first
    /// sentence naming the second listed monster locks it, and a later sentence naming the first is
    /// rewritten to the second.
    /// </summary>
    string ReplaceMonster(string s)
    {
        foreach (string monster in _monsters)
        {
            if (s.Contains(monster))
            {
                if (_currentMonster == null)
                    _currentMonster = monster;
                return s.Replace(monster, _currentMonster);
            }
        }

        return s;
    }

    /// <summary>
    /// Same matching and locking as ReplaceMonster, but using the Characters list and its own lock.
    /// </summary>
    string ReplaceCharacter(string s)
    {
        foreach (string character in _characters)
        {
            if (s.Contains(character))
            {
                if (_currentCharacter == null)
                    _currentCharacter = character;
                return s.Replace(character, _currentCharacter);
            }
        }

        return s;
    }
    
    /// <summary>
    /// Ignored while a turn is in progress; n is the Mate path point walked to before the sentence
    /// starts.
    /// </summary>
    public void TellStory(int n, System.Action callback)
    {
        if (_talking) return;
        _talking = true;

        Mate.Instance.GoTo(n,
            () =>
            {
                // The turn is counted on arrival, not on the click, so the bag choice and label
                // index happen only after the walk completes.
                CurrentTurn++;
                Debug.Log(CurrentTurn);
                string story;

                if (CurrentTurn == 1)
                    story = _beginnings.Next();
                else if (CurrentTurn == StoryLength)
                    story = _endings.Next();
                else
                    story = _stories.Next();

                story = ReplaceCharacter(ReplaceMonster(story));
                // With float arguments Random.Range includes both ends, so t lies between
                // BaseDuration and BaseDuration*(1+DurationRandom).
                float t = BaseDuration + Random.Range(0, BaseDuration*DurationRandom);
                // DOText reveals the sentence over t seconds; Linear easing keeps the typing speed
                // even.
                Labels[CurrentTurn - 1]
                                    .DOText(story, t)
                                    .SetEase(Ease.Linear)
                                    .OnComplete(() =>
                                        {
                                            // After the last sentence _talking is never cleared,
                                            // so further TellStory calls and Storyteller clicks
                                            // stay blocked while the outro fades in over five
                                            // seconds.
                                            if (CurrentTurn == StoryLength)
                                            {
                                                Finished = true;
                                                Outro.DOFade(1f, 5f).OnComplete(() => _outroSpawned = true);
                                            }
                                            else
                                            {
                                                // Only non-final turns release _talking, reset the
                                                // scrollbar and hand control back through callback.
                                                _talking = false;
                                                Scrollbar.value = 0;
                                                callback();
                                            }
                                        }
                                    );
            }
        );
    }
}
