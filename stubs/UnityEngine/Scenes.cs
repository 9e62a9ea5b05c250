// Stand-in for Unity scene loading: SceneManager over the scenes the host registers, and AsyncOperation.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal int scene = -1;
        public virtual bool isDone => done;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal override bool KeepWaiting => !isDone;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestLoad(Engine.SceneIndex(sceneName), sceneName);
        /// <summary>
        /// Unlike Unity, which also takes a scene name here, this stub loads asynchronously only by
        /// build index.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Async(sceneBuildIndex, "#" + sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName, buildIndex = Engine.sceneIndex };

        static AsyncOperation Async(int index, string label)
        {
            AsyncOperation op = new AsyncOperation();
            return Engine.RequestLoad(index, label, op) ? op : null;
        }
    }
}
