  public enum NavCheckDebug
  {
    /// <summary>
    /// Three-way result of a navigation check.
    /// </summary>
    Yeah  = 0,
    Maybe = 1, 
    Nope  = 2
  }
