// Stand-in for UnityEngine.UI.Extensions (a UI add-on library): UIPolygon keeps its vertex distances; nothing is drawn.
namespace UnityEngine.UI.Extensions
{
    public class UIPolygon : MaskableGraphic
    {
        // One distance per vertex; sized for the six-sided chart the user panel draws, plus the closing vertex.
        public float[] VerticesDistances = new float[7];
    }
}
