/*
 * A dictionary from ButtonPos keys to UI Image components that Unity can serialize.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ButtonImagesAndSprite : SerializableDictionary<ButtonPos, Image>
{ }
