/*
 * Save writes a level count, then a star score and a completion time for each level, by position
 * in _allLevels. Load reads them back in that same order.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Every level in order, the game-over scene last; saves and loads each level's stars and time.
/// </summary>
[CreateAssetMenu]
public class LevelDatabase : ScriptableObject, IArchivable {
    [SerializeField] private LevelData[] _allLevels = new LevelData[0];

    public LevelData[] AllLevels {
        get { return _allLevels; }
    }

    public void Save(BinaryWriter writer, int version) {
        writer.Write(_allLevels.Length);
        foreach (LevelData level in _allLevels) {
            writer.Write(level.StarScore);
            writer.Write(level.CompletionTime);
        }
    }

    public void Load(BinaryReader reader, int version) {
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++) {
            int stars = reader.ReadInt32();
            float time = reader.ReadSingle();
            // Surplus saved entries are still read, which keeps the stream aligned for anything
            // after them, but are dropped: with 5 saved and 3 levels, the last 2 are skipped.
            if (i < _allLevels.Length) {
                _allLevels[i].StarScore = stars;
                _allLevels[i].CompletionTime = time;
            }
        }
    }
}
