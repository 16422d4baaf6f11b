/*
 * Downloads a published spreadsheet as CSV, using spreadsheetKey. It then appends each line to
 * this object's Text and logs it, waiting a frame between lines so long sheets fill in gradually.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
 
public class txtUpdater : MonoBehaviour {
    public string spreadsheetKey = "YOUR_SPREADSHEET_KEY";
    
    IEnumerator Start () {
        GetComponent<Text>().text = string.Empty;
        WWW web = new
        WWW("https://docs.google.com/spreadsheets/d/e/" + spreadsheetKey + "/pub?output=csv");
        yield return web;
        string[] txtLines = web.text.Split(new char[] { '\n'});
        foreach(string line in txtLines){
            Debug.Log(line);
            GetComponent<Text>().text += line + "\n";
            yield return 0;
        }
        web.Dispose();
    }
}
