/// <summary>
/// HighlightInstance.type values: which heuristic found the highlight (HighlightsInfoPanel names 1
/// "Close-Light" and 2, the lowlight heuristic's, "Low-Light"; others "Highlight"). Byte
/// constants, since they are assigned to a byte field.
/// </summary>
public static class HighlightType
{
    public const byte Deadlyparts = 0;
    public const byte Close = 1;
}
