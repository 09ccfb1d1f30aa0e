// Stand-in for GraphicsUtils of Unity's post-processing package, which no registry serves: only the
// Destroy that MaterialFactory calls.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        /// <summary>Destroys the object at once, outside the frame loop.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
                Object.DestroyImmediate(obj);
        }
    }
}
