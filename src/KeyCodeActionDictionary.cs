/*
 * A dictionary from Unity KeyCode keys to InputAction values that Unity can serialize.
 */
using System;
using InputEnums;
using UnityEngine;

[Serializable]
public class KeyCodeActionDictionary : SerializableDictionary<KeyCode, InputAction>
{ }
