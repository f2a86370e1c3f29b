// Stand-in for UnityEngine.LayerMask (Unity engine): a 32-bit layer mask, plus a plain layer-name table standing in for the project's layer settings.
namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] names = new string[32];

        private int m_Mask;

        static LayerMask()
        {
            ResetTable();
        }

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // Unity's built-in layers; every other name the game asks for gets the next free user layer (8..31) and keeps it.
        internal static void ResetTable()
        {
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = null;
            }
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] == layerName)
                {
                    return i;
                }
            }
            for (int i = 8; i < names.Length; i++)
            {
                if (names[i] == null)
                {
                    names[i] = layerName;
                    return i;
                }
            }
            return -1;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= names.Length || names[layer] == null)
            {
                return "";
            }
            return names[layer];
        }
    }
}
