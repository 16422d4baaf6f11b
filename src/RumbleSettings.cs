/*
 * Keeps a UI toggle in sync with the stored "Rumble" preference, loading it in Start and saving
 * each change through the toggle's listener.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class RumbleSettings : MonoBehaviour {
    Toggle _toggle;

    private void Awake() {
        _toggle = GetComponent<Toggle>();
    }

    private void OnEnable() {
        _toggle.onValueChanged.AddListener(RumbleValueChanged);
    }

    private void OnDisable() {
        _toggle.onValueChanged.RemoveListener(RumbleValueChanged);
    }

    private void Start() {
        // A stored 0, including a missing key, means rumble on.
        if (PlayerPrefs.GetInt("Rumble") == 0)
            _toggle.isOn = true;
        else 
            _toggle.isOn = false;
    }

    public void RumbleValueChanged(bool newValue) {
        Debug.LogError(newValue);
        // Inverted, so on saves 0 and off saves 1.
        PlayerPrefs.SetInt("Rumble", Convert.ToInt32(!newValue));
    }
}
