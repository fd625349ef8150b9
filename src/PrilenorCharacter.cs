public enum PrilenorCharacter {
  /// <summary>
  /// None is 0, so unset fields mean no character and are cleared by OnValidate.
  /// </summary>
  None = 0,
  Kandyman,
  Maori,
  GigiWonderpretty,
  SurferboyBob,
  Bob,
  Bandido,
  SecretSully,
  HidingHerman,
  Rockabella,
  Elijah,
  Agnes,
  FractalFred,
  PelvisPresley
}
