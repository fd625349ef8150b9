/*
 * Contract for saving and loading state as binary, given a version.
 */
using System.IO;

public interface IArchivable {
  void Save(BinaryWriter writer, int version);
  void Load(BinaryReader reader, int version);
}
