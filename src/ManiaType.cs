  /// <summary>
  /// Types of actors in the scene that can create crowds.
  /// </summary>
  public enum ManiaType
  {
    /// <summary>
    /// Shares its first three values with GroupType, so casts between them keep Mini, Player and
    /// Enemy.
    /// </summary>
    Mini   = 0,
    Player = 1,
    Enemy  = 2
  }
