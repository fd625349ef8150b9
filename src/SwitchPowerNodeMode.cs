/// <summary>
/// Indicates nodes that will be queried to determine power.
/// </summary>
public enum SwitchPowerNodeMode 
{
  /// <summary>
  /// Chooses how node power combines into the switch's result.
  /// </summary>
  Any = 0,
  None = 1,
  All = 2,
  NotAll = 3
}
