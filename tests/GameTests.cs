// Tests: the game played through the example's scenes and the host's frame loop; the ShuffleBag's rounds.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share the host's static state, the storyteller array and the singletons, so parallel
/// runs are disabled above.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The first words that the first and the last sentence of a story must begin with.
    /// </summary>
    static readonly string[] Openings = { "Sin duda", "La sangre", "Morí", "La tormenta" };
    static readonly string[] Endings = { "Ahora lo ve", "Con la imaginación", "Gritó a los cuatro", "Victorioso" };

    /// <summary>
    /// Registers again (overwriting the same entries), then runs one frame, at whose end the queued
    /// scene is built and the previous scene's objects are marked destroyed.
    /// </summary>
    static void Load(int scene)
    {
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Host.Run(Host.DeltaTime);
    }

    static void Turn(int storyteller, float seconds)
    {
        // The host clears the click after one frame, so the click counts only in the first frame
        // of the run.
        Host.Click(Scenes.Storytellers[storyteller - 1]);
        Host.Run(seconds);
    }

    static bool Talking(int storyteller)
    {
        return Scenes.Storytellers[storyteller - 1].transform.Find("Head Talking").gameObject.activeSelf;
    }

    [Fact]
    public void AClickOnTheTitleLoadsTheStory()
    {
        Load(0);
        // A click with no target only raises the mouse flag, which is enough to leave the title.
        Host.Click(null);
        Host.Run(Host.DeltaTime);
        Assert.Equal(1, Host.Scene);
    }

    [Fact]
    public void ATurnTypesTheNextSentenceAndClicksWhileOneTalksAreIgnored()
    {
        Load(1);
        Mate mate = Mate.Instance;
        Text[] labels = StoryMaster.Instance.Labels;
        // Storyteller 2 has talked for 0.5 s. Storyteller 3 then clicks while 2 still talks, so 3
        // starts nothing and the mate stays on point 2.
        Turn(2, 0.5f);
        Turn(3, 1);
        Assert.True(Talking(2));
        Assert.False(Talking(3));
        Assert.Equal(mate.PathPoints[2].position, mate.transform.position);
        string typed = labels[0].text;
        // 8.5 s after the first click the turn is over. The late click by 3 added no turn, so
        // label 2 is still empty.
        Turn(3, 7);
        Assert.False(Talking(2));
        Assert.Equal(mate.PathPoints[0].position, mate.transform.position);
        Assert.Equal(1, StoryMaster.Instance.CurrentTurn);
        Assert.StartsWith(typed, labels[0].text);
        Assert.True(labels[0].text.Length > typed.Length);
        Assert.Equal("", labels[1].text);
    }

    [Fact]
    public void AStoryOpensEndsNeverRepeatsAndKeepsOneMonsterAndOneCharacter()
    {
        Load(1);
        StoryMaster master = StoryMaster.Instance;
        master.StoryLength = 32;
        // Replaced after Awake already ran, giving 32 empty labels for the longer story.
        master.Labels = Enumerable.Range(0, master.StoryLength).Select(i => new GameObject("Label").AddComponent<Text>()).ToArray();
        // turn % 4 + 1 gives storytellers 2, 3, 4, 1, 2 and so on, so no storyteller takes two
        // turns in a row. Each turn gets 8.5 s, which was enough for a full turn above.
        for (int turn = 1; turn <= master.StoryLength; turn++)
            Turn(turn % 4 + 1, 8.5f);
        string[] story = master.Labels.Select(label => label.text).ToArray();
        string told = string.Join(" ", story).ToLower();
        Assert.Contains(Openings, opening => story[0].StartsWith(opening));
        Assert.Contains(Endings, ending => story[^1].StartsWith(ending));
        // Every sentence between the first and the last is non-empty and opens with neither an
        // opening nor an ending.
        Assert.DoesNotContain(story[1..^1], s => s == "" || Openings.Concat(Endings).Any(o => s.StartsWith(o)));
        Assert.Equal(master.StoryLength, story.Distinct().Count());
        // Lower-casing lets a name match even when its case changes inside a sentence.
        Assert.Equal(1, master.Monsters.Count(m => told.Contains(m.ToLower())));
        Assert.Equal(1, master.Characters.Count(c => told.Contains(c.ToLower())));
    }

    [Fact]
    public void AfterTheLastTurnTheOutroFadesInAndAClickReturnsToTheTitle()
    {
        Load(1);
        // Nine turns at 8.5 s each, then a tenth of 7.5 s, which leaves the outro halfway through
        // its fade.
        for (int turn = 1; turn < 10; turn++)
            Turn(turn % 4 + 1, 8.5f);
        Turn(1, 7.5f);
        Image outro = StoryMaster.Instance.Outro;
        Assert.True(StoryMaster.Instance.Finished);
        Assert.InRange(outro.color.a, 0.01f, 0.99f);
        // A click during the outro adds no turn. After 5 s the fade is complete while the scene is
        // still 1.
        Turn(2, 5);
        Assert.Equal(10, StoryMaster.Instance.CurrentTurn);
        Assert.Equal(1, Host.Scene);
        Assert.Equal(1, outro.color.a);
        Host.Click(null);
        Host.Run(Host.DeltaTime);
        Assert.Equal(0, Host.Scene);
    }

    [Fact]
    public void TheFireLightSwellsToMaxScaleAndBackEndlessly()
    {
        Load(1);
        int swings = 0;
        // 400 frames of 0.02 s make 8 s. Swings alternate between reaching within 0.001 of
        // MaxScale and coming back to within 0.001 of 1.
        for (int frame = 0; frame < 400; frame++)
        {
            Host.Run(Host.DeltaTime);
            float scale = Scenes.Fire.transform.localScale.x;
            if (swings % 2 == 0 ? scale > Scenes.Fire.MaxScale - 0.001f : scale < 1.001f)
                swings++;
        }
        // Four swings mean two full swells and returns.
        Assert.True(swings >= 4);
    }

    [Fact]
    public void AShuffleBagGivesEachItemOnceARoundRoundAfterRound()
    {
        ShuffleBag<int> bag = new ShuffleBag<int>(5);
        bag.Add(new int[] { 1, 2, 3, 4, 5 });
        // Sorting each round of five draws makes the check ignore order, so each round must hold
        // every item exactly once.
        for (int round = 0; round < 3; round++)
            Assert.Equal(new int[] { 1, 2, 3, 4, 5 }, Enumerable.Range(0, 5).Select(i => bag.Next()).OrderBy(i => i));
    }
}
