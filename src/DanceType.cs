  /// <summary>
  /// Dance styles, with None at zero as the default value.
  /// </summary>
  public enum DanceType
  {
    None   = 0,
    Rap   = 1,
    JPop  = 2,
    Pelvis = 3
  }
