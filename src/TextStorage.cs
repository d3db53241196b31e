using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Lightrealm
{
    /// <summary>
    /// A line of text for the observation log, with its colour and the entities it names.
    /// </summary>
    [Serializable]
    public class TextStorage
    {
        public string Data;
        public List<Entity> Entities;
        public Quest AttachedQuest;
        private uint packedColor;

        public Color Color
        {
            get => new Color(packedColor);
            set => packedColor = value.PackedValue;
        }

        public TextStorage(string data, Color color, List<Entity> entities)
        {
            Data = data;
            Color = color;
            Entities = entities ?? new List<Entity>();
        }
    }
}
