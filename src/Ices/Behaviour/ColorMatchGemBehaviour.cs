/*
 * Matches every block in GameView.BlocksData whose info.GemType equals MatchGemType, anywhere on
 * the board. The passed block, list and coordinates are ignored, and the result is empty when no
 * block has that type.
 */
using System.Collections.Generic;
using Ices.Behaviour;
using UnityEngine;

namespace Ices.Behaviour
{
    public class ColorMatchGemBehaviour : SpecialIceBehaviour
    {
        public int MatchGemType = 1;
        
        public override List<BlockBehaviour> GetMatchBlocks(BlockBehaviour block, List<BlockBehaviour> list, int x, int y)
        {
            var resultList = new List<BlockBehaviour>();
         
            var findList = GameView.BlocksData.FindAll(boardBlock => {
                return boardBlock.info.GemType == MatchGemType;
            });
            
            foreach (var matchBlock in findList)
            {
                resultList.Add(matchBlock);
            }
             
            return resultList;  
        }
    }
}
