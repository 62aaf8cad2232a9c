// Stand-in for the game engine: the post-processing profile's depth of field. Not the engine itself.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public class PostProcessingProfile : ScriptableObject
    {
        public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
    }

    public class DepthOfFieldModel
    {
        public struct Settings
        {
            public float focusDistance;
        }

        Settings current;

        // A copy in and out, as the engine's settings are.
        public Settings settings
        {
            get => current;
            set => current = value;
        }
    }
}
