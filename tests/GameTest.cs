// Shared set-up for the tests: a fresh engine stand-in and data folder for every test, and the
// boot scene as the example builds it. The stand-in is static, so tests do not run in parallel.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
    protected GameTest() {
        Host.Reset(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
    }

    /// <summary>Every test also fails when a message or coroutine of the game threw.</summary>
    public virtual void Dispose() {
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
    }

    protected static T Asset<T>(string name, params object[] fields) where T : ScriptableObject {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return Set(asset, fields);
    }

    /// <summary>Sets serialized fields from name and value pairs, as the inspector would.</summary>
    protected static T Set<T>(T target, params object[] fields) {
        for (int i = 0; i < fields.Length; i += 2) {
            Host.Set(target, (string) fields[i], fields[i + 1]);
        }
        return target;
    }

    protected static StickerData Sticker(string name, PrilenorCharacter group, StickerSheetSlot slot = StickerSheetSlot.Character) {
        return Asset<StickerData>(name, "_character", group, "_group", group, "_stickerSheetSlot", slot, "_displayName", name, "_stickerSprite", new Sprite());
    }

    protected static LevelData Level(int sceneIndex) {
        return Asset<LevelData>("Level" + sceneIndex, "_sceneIndex", sceneIndex);
    }

    /// <summary>Loads scene 0 with a GameController over these databases and runs it to the main menu.</summary>
    protected static GameController Boot(StickerData[] stickers, LevelData[] levels) {
        var stickerDatabase = Asset<StickerDatabase>("Stickers", "_allStickers", stickers);
        var levelDatabase = Asset<LevelDatabase>("Levels", "_allLevels", levels);
        Host.Scene(0, () => Set(new GameObject("GameController").AddComponent<GameController>(),
            "_stickerDatabase", stickerDatabase, "_levelDatabase", levelDatabase));
        Application.LoadLevel(0);
        Host.Frame();
        Host.Frame();
        return GameController.Instance;
    }
}
