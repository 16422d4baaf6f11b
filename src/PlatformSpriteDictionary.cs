/*
 * A dictionary from PlatformButtons keys to Sprite assets that Unity can serialize.
 */
using System;
using UnityEngine;

[Serializable]
public class PlatformSpriteDictionary : SerializableDictionary<PlatformButtons, Sprite>
{}   
