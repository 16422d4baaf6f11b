/*
 * A dictionary from Enemy keys to integer values that Unity can serialize.
 */
using System;

[Serializable]
public class EnemyIntDictionary : SerializableDictionary<Enemy, int>
{}    
