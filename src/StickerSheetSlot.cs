  /// <summary>
  /// Album sheet slots; GetTransformForSlot throws for None.
  /// </summary>
  public enum StickerSheetSlot
  {
    None = 0,
    Character = 1,
    Ability1  = 2,
    Ability2  = 3
  }
