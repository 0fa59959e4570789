/*
 * Static helpers for the loader and UI: array emptiness checks, texture-to-sprite conversion, WWW
 * error logging, a weighted string length and an in-place XOR over the head of a byte buffer.
 */
using UnityEngine;

namespace Common
{
    public static class CommonHelper
    {
        public static bool IsArrayEmpty<T>(T[] array, bool InCludeLengthIs0 = true)
        {
            if (array == null) return true;
            // With InCludeLengthIs0 false, only a null array counts as empty.
            if (InCludeLengthIs0 && array.Length == 0) return true;
            return false;
        }

        public static Sprite TexToSprite(Texture2D tex)
        {
            // The pivot is Vector2.zero, the bottom-left corner.
            Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            return sp;
        }
        
        public static bool IsWWWCorrect(WWW www, string errorInfo = "Error")
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(errorInfo + www.error);
                return false;
            }
            return true;
        }

        public static int GetStringLength(string text)
        {
            int length = 0;
            for (int i = 0; i < text.Length; i++)
            {
                // A character above code 128 counts twice, so "a中" gives 3.
                if (text[i] > 128) length++;
                length++;
            }
            return length;
        }

        public static void DeEnCodeAssetBD(ref byte[] bytes)
        {
            string desKeyStr = "ASSET_KEY_PLACEHOLDER"; 
            // Only the first key-length bytes are XORed with the key characters, and the rest is
            // untouched. Running this twice restores the input.
            for(int i = 0; i < desKeyStr.Length; i++)
            {
                if(i < bytes.Length)
                    bytes[i] ^= (byte)desKeyStr[i];
            }
        }
    }
}
