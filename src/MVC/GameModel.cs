using System.Collections.Generic;
using thelab.mvc;
using UnityEngine;

namespace MVC
{
    /// <summary>
    /// The match level's state: its number, goals, the coins collected and the boost it starts with.
    /// </summary>
    public class GameModel : Model<Game>
    {
        public static BoostData startBoost;

        public int Level;
        public float coinsCollected;
        public LevelData levels;

        /// <summary>
        /// Turns a random plain block of the board into a special of the given type (above 5).
        /// </summary>
        public void CreateSpecial(int type)
        {
            List<BlockBehaviour> plain = GameView.BlocksData.FindAll(b => !BaseGemBehaviour.IsSpecialType(b.info.GemType));
            if (plain.Count > 0)
            {
                plain[Random.Range(0, plain.Count)].info.GemType = type;
            }
        }
    }
}
