/*
 * A dictionary from string keys to InputAction values that Unity can serialize.
 */
using System;
using InputEnums;

[Serializable]
public class AxisStringDictionary : SerializableDictionary<string, InputAction>
{ }
