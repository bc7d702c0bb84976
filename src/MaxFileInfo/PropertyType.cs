/*
 * Defines ten property categories; each gets its declaration position as its value, General being
 * 0 and Int 9.
 */
namespace MaxFileInfo
{
    public enum PropertyType
    {
        General,
        MeshTotals,
        SceneTotals,
        ExternalDependencies,
        Objects,
        Materials,
        UsedPlugIns,
        RenderData,
        Reference,
        Int,
    }
}
