// Stand-in for Unity's UnityEngine.SceneManagement and AsyncOperation: scenes are builders registered in Engine.Scenes.

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) { this.name = name; }
        // Every root object, those kept by DontDestroyOnLoad included.
        public GameObject[] GetRootGameObjects() => Engine.roots.ToArray();
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        // Outside a frame the load is done at once; inside one, at the end of that frame (as Unity does).
        public static void LoadScene(string sceneName)
        {
            if (Engine.inStep) Engine.QueueLoad(sceneName, null);
            else Engine.LoadNow(sceneName);
        }

        // Done at the start of the next frame.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.QueueLoad(sceneName, op);
            return op;
        }
    }
}
