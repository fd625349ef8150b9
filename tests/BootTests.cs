/*
 * Boots the game from scene 0 with one sticker and two levels. It checks that it reaches scene 1
 * and logs that no progress was saved yet.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest {
    [Fact]
    public void GameControllerBootsAndOpensTheMainMenu() {
        var gameController = Boot(new[] { Sticker("Kandyman", PrilenorCharacter.Kandyman) }, new[] { Level(3), Level(4) });

        Assert.Equal(1, Application.loadedLevel);
        Assert.NotNull(gameController);
        Assert.Contains("Progress loaded: nothing saved yet, a new game", Host.Log);
        Assert.Contains("Loaded scene 1", Host.Log);
    }
}
