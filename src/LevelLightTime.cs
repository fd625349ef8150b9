/// <summary>
/// Three times of day, Morning through Evening, valued zero to two.
/// </summary>
public enum LevelLightTime { Morning, Afternoon, Evening };
