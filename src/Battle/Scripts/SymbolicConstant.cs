/*
 * Layer numbers and their bit masks: each mask is 1 shifted by its layer (8→256, 9→512, 10→1024,
 * 12→4096), and 768 combines 256 and 512.
 */
using UnityEngine;

public class SymbolicConstant
{
    public const int GUIMASK = 256;
    public const int GUILAYER = 8;
    public const int SCROLLCAMERAMASK = 512;
    public const int SCROLLCAMERALAYER = 9;
    public const int LABCAMERALAYER = 10;
    public const int LABCAMERAMASK = 1024;
    public const int GUIDETECTIONMASK = 768;

    public const int BASECAMMASK = 4096;
    public const int BASECAMLAYER = 12;
}
