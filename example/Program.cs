// The start. It does the engine's part only: it builds scene 0 (a GameController with its sticker
// and level databases of a few plain entries, placeholder art), runs the frame loop and prints what
// the game does. Scenes other than 0 have no builder here, so they load empty.
using System;
using UnityEngine;

internal static class Program {
    private static void Main() {
        Host.Echo = line => Console.WriteLine(line);
        Host.Scene(0, BuildBootScene);
        Application.LoadLevel(0);
        for (int frame = 0; frame < 5; frame++) {
            Host.Frame();
        }
    }

    private static void BuildBootScene() {
        var stickers = ScriptableObject.CreateInstance<StickerDatabase>();
        Host.Set(stickers, "_allStickers", new[] {
            Sticker("Kandyman", PrilenorCharacter.Kandyman),
            Sticker("Bob", PrilenorCharacter.Bob),
            Sticker("Agnes", PrilenorCharacter.Agnes)
        });
        var levels = ScriptableObject.CreateInstance<LevelDatabase>();
        Host.Set(levels, "_allLevels", new[] { Level(3), Level(4), Level(5) });

        var gameController = new GameObject("GameController").AddComponent<GameController>();
        Host.Set(gameController, "_stickerDatabase", stickers);
        Host.Set(gameController, "_levelDatabase", levels);
    }

    private static StickerData Sticker(string name, PrilenorCharacter character) {
        var sticker = ScriptableObject.CreateInstance<StickerData>();
        sticker.name = name;
        Host.Set(sticker, "_character", character);
        Host.Set(sticker, "_group", character);
        Host.Set(sticker, "_stickerSheetSlot", StickerSheetSlot.Character);
        Host.Set(sticker, "_displayName", name);
        Host.Set(sticker, "_stickerSprite", new Sprite());
        return sticker;
    }

    private static LevelData Level(int sceneIndex) {
        return Host.Set(ScriptableObject.CreateInstance<LevelData>(), "_sceneIndex", sceneIndex);
    }
}
