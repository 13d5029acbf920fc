/*
 * Plain holder pairing a treasure's saved info with its current list of reward items.
 */
using UnityEngine;
using WelbeVel.MiniGames.Treasury;
using System.Collections.Generic;

namespace WelbeVel.IAP.Products
{
    public class TreasureContent
    {
        public TreasureInfoSaveData curInfo;
        public List<TreasureItem> curRewards;
    }
}
