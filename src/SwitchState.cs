/// <summary>
/// Different states a switch can have.
/// </summary>
public enum SwitchState
{
  /// <summary>
  /// Powered is 0, so an unset switch state reads as powered.
  /// </summary>
  Powered = 0,
  Unpowered = 1
}
