public enum TargetPriority
{
  /// <summary>
  /// Lower numbers mean higher priority.
  /// </summary>
  Primary = 0,      // Highest priority
  Secondary = 1,
  Tertiary = 2,
  Quaternary = 3    // Lowest priority
}
