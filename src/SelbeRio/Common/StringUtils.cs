/*
 * Turns text into Base64 of its UTF-8 bytes, and turns a screen resolution into "WxH" text and
 * back.
 */
using System;
using System.Text;
using UnityEngine;

namespace SelbeRio.Common
{
    public static class StringUtils
    {
        public static string Base64Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// "WxH", e.g. "1920x1080"; stringToResolution reads it back.
        /// </summary>
        public static string resolutionToString(Resolution resolution)
        {
            return resolution.width + "x" + resolution.height;
        }

        public static Resolution stringToResolution(string text)
        {
            // Splits on 'x', so "1920x1080" gives width 1920 and height 1080; text with no 'x' has
            // no parts[1] and throws.
            string[] parts = text.Split('x');
            Resolution resolution = new Resolution();
            resolution.width = int.Parse(parts[0]);
            resolution.height = int.Parse(parts[1]);
            return resolution;
        }
    }
}
