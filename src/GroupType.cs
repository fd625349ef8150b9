  /// <summary>
  /// Types of actors in the scene that can create crowds.
  /// </summary>
  public enum GroupType
  {
    /// <summary>
    /// None and Ignore are the last values, not zero, so the default of an unset field is Mini.
    /// </summary>
    Mini   = 0,
    Player = 1,
    Enemy  = 2, 
    Exit   = 3,
    Hazard = 4,
    Decoy  = 5,
    None   = 6,
    Ignore = 7
  }
