/*
 * Holds a fixed set of 31 symbol strings and a lookup from each symbol to an image file name. The
 * file names start with the 1-based position of their symbol in Symbols, so list index i matches
 * file prefix i+1.
 */
using System.Collections.Generic;
using UnityEngine;

public class SymbolPool
{

    /// <summary>
    /// Shared static mutable list; entries here should keep matching keys in FileMap.
    /// </summary>
    public static List<string> Symbols = new List<string>() {
            "©",
            "★",
            "☆",
            "ټ",
            "Җ",
            "Ω",
            "Ѭ",
            "Ѽ",
            "ϗ",
            "ϫ",
            "Ϭ",
            "Ϟ",
            "Ѧ",
            "ӕ",
            "Ԇ",
            "Ӭ",
            "҈",
            "Ҋ",
            "ѯ",
            "¿",
            "¶",
            "Ͼ",
            "Ͽ",
            "Ψ",
            "Ѫ",
            "Ҩ",
            "҂",
            "Ϙ",
            "ζ",
            "ƛ",
            "ѣ",
        };

    public static Dictionary<string, string> FileMap = new Dictionary<string, string>
    {
        {"©", "1-copyright.png" },
        {"★", "2-filledstar.png" },
        {"☆", "3-hollowstar.png" },
        {"ټ", "4-smileyface.png" },
        {"Җ", "5-doublek.png" },
        {"Ω", "6-omega.png" },
        {"Ѭ", "7-squidknife.png" },
        {"Ѽ", "8-pumpkin.png" },
        {"ϗ", "9-hookn.png" },
        {"ϫ", "10-teepee.png" },
        {"Ϭ", "11-six.png" },
        {"Ϟ", "12-squigglyn.png" },
        {"Ѧ", "13-at.png" },
        {"ӕ", "14-ae.png" },
        {"Ԇ", "15-meltedthree.png" },
        {"Ӭ", "16-euro.png" },
        {"҈", "17-circle.png" },
        {"Ҋ", "18-nwithhat.png" },
        {"ѯ", "19-dragon.png" },
        {"¿", "20-questionmark.png" },
        {"¶", "21-paragraph.png" },
        {"Ͼ", "22-rightc.png" },
        {"Ͽ", "23-leftc.png" },
        {"Ψ", "24-pitchfork.png" },
        {"Ѫ", "25-tripod.png" },
        {"Ҩ", "26-cursive.png" },
        {"҂", "27-tracks.png" },
        {"Ϙ", "28-balloon.png" },
        {"ζ", "29-weirdnose.png" },
        {"ƛ", "30-upsidedowny.png" },
        {"ѣ", "31-bt.png" }
    };

    public static string GetFileName(string symbol) {
        // The dictionary indexer throws KeyNotFoundException for a symbol that is not in FileMap.
        return FileMap[symbol];
    }
}
