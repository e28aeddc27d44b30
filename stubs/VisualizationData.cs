// Stand-in for XNA 3.1's music visualization, which MonoGame lacks: it cannot see the samples
// the media player plays, so every frequency and sample it hands out is silence (0).
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Media
{
    public class VisualizationData
    {
        public ReadOnlyCollection<float> Frequencies { get; } = new ReadOnlyCollection<float>(new float[256]);
        public ReadOnlyCollection<float> Samples { get; } = new ReadOnlyCollection<float>(new float[256]);
    }

    public static class MediaPlayerVisualization
    {
        extension(MediaPlayer)
        {
            public static void GetVisualizationData(VisualizationData visualizationData)
            {
            }
        }
    }
}
