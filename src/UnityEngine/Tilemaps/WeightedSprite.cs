using System;
using UnityEngine;

namespace UnityEngine.Tilemaps
{
    /// <summary>
    /// A Weighted Sprite.  It is a sprite with an assigned weight
    /// Ex: If you have three sprites with weights of 2, 4, 2 respectively then the first and third sprites have a 25% (20/80) chance of appearing
    /// while the second one has a 50% (40/80) chance of appearing when the Tile's sprite is randomized
    /// </summary>
    [Serializable]
    public struct WeightedSprite
    {
        /// <summary>
        /// Sprite
        /// </summary>
        public Sprite Sprite;

        /// <summary>
        /// Weight of Sprite
        /// </summary>
        public int Weight;
    }
}
