/*
 * Application root over GameModel, GameView and GameController. On Awake it instantiates
 * GameSceneManager's Loader and keeps the copy in loader.
 */
using thelab;
using thelab.mvc;
using UnityEngine;

namespace MVC
{
    public class Game : BaseApplication<GameModel, GameView, GameController>
    {
        public Transform loader;

        void Awake()
        {
            loader = Instantiate(GameSceneManager.Instance.Loader);
        }
    }
}
