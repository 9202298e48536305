using System.Collections.Generic;
using Ices.Behaviour;
using UnityEngine;

namespace Ices.Behaviour
{
    public class ColorMatchGemBehaviour : SpecialIceBehaviour
    {
        public int MatchGemType = 1;
        
        /// <summary>
        /// Ignores its arguments and returns every board block whose GemType equals MatchGemType.
        /// The list may be empty.
        /// </summary>
        public override List<BlockBehaviour> GetMatchBlocks(BlockBehaviour block, List<BlockBehaviour> list, int x, int y)
        {
            var resultList = new List<BlockBehaviour>();
         
            var findList = GameView.BlocksData.FindAll(a => {
                return a.info.GemType == MatchGemType;
            });
            
            foreach (var b in findList)
            {
                resultList.Add(b);
            }
             
            return resultList;  
        }
    }
}
