  /// <summary>
  /// Two-value choice between adding and removing, with Add at zero.
  /// </summary>
  public enum GroupAction 
  {
    Add   = 0,
    Remove = 1
  }
