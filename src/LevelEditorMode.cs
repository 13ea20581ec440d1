/// <summary>
/// Level editor modes; Palette, at 0, is the enum's default value.
/// </summary>
public enum LevelEditorMode
{
    Palette,
    Shift,
    Options,
    Tutorial,
    Special,
}
