/*
 * Per-frame record of the hero count and the heroes rectangle's size, written out as CSV rows.
 */
using System;
using UnityEngine;

[Serializable]
public class HeroesPosition
{
    public int Frame { get; set; }
    public int NumHeroes { get; set; }
    public float Width { get; set; }
    public float Height { get; set; }
}
