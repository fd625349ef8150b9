/// <summary>
/// Enumerable set of colors for easier switch ID specification in the hierarchy
/// and GUI and less opportunity for typo errors. Ordering doesn't matter. 
/// Replacement can also be named anything, but should represent some game object.
/// </summary>
public enum SwitchableColor
{
  /// <summary>
  /// Values are stored by number, so renumbering changes saved assignments.
  /// </summary>
  Red    = 0,
  Green  = 1, 
  Blue   = 2,
  Yellow = 3,
  Purple = 4,
  Black  = 5
}
