// Stand-in for the Unity engine (not Unity): UnityEngine.SceneManagement. Scenes are built by the
// loaders the host registers (Host.RegisterScene); a scene without a loader loads empty.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        /// <summary>
        /// This stub defines only Additive, with value 0; Unity also defines Single, with value 0,
        /// and gives Additive the value 1.
        /// </summary>
        Additive
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data is not null && data.loaded;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        public static Scene GetSceneByName(string name)
        {
            SceneData s = Engine.FindScene(name);
            return new Scene(s is not null && s.loaded ? s : null);
        }

        public static void LoadScene(string sceneName)
        {
            Engine.RequestLoad(() => Engine.LoadNow(sceneName, false));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Engine.RequestLoad(() => Engine.LoadNow(sceneName, mode == LoadSceneMode.Additive));
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            SceneData s = Engine.scenes.Find(x => x.buildIndex == sceneBuildIndex);
            if (s is null)
            {
                throw new ArgumentException("Scene to unload is invalid");
            }
            Engine.RequestLoad(() => Engine.UnloadNow(s));
            return new AsyncOperation();
        }
    }
}
