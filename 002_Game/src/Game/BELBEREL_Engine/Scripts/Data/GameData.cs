/*
 * Lists map descriptions, where each description is a serializable pair of a string id and a name.
 */
using System;
using System.Collections.Generic;

namespace Game.BELBEREL_Engine.Scripts.Data
{
    public class GameData
    {
        public List<MapDescription> maps;
    }

    [Serializable]
    public class MapDescription
    {
        public string id;
        public string name;
    }
}
