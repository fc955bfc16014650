/*
 * Keeps one string shown on up to three targets: a TextMesh on this object, a child TextMesh that
 * gets the same text without markup tags, and a UILabel. The parts are found lazily in
 * findSubParts. wrapText inserts line breaks before the string goes through the same setter.
 */
using UnityEngine;
using System;

public class MooSubText : MonoBehaviour { 

    public UILabel ngMesh;
    public TextMesh mainMesh;
    public TextMesh subMesh;

	public GameObject backPanel;

    string _text;

    public bool overrideWrap;
    public int overrideWrapSize = 28;


    public string text
    {
        get
        {
            if (mainMesh == null && ngMesh == null)
            {
                findSubParts();
            }
            // A cached value set through this property takes priority over whatever the meshes
            // currently show.
            if (_text != null && _text != string.Empty)
            {
                return _text;
            }

            if (mainMesh != null)
            {
                return mainMesh.text;
            }
            if (ngMesh != null)
            {
                return ngMesh.text;
            }
            return "not initialised";
        }
        set
        {
            // The lookup runs only when the main mesh is missing, not when only the label is
            // missing.
            if (mainMesh == null)
            {
                findSubParts();
            }
            _text = value;

            if (mainMesh)
            {
                mainMesh.text = _text;
            }
            if (subMesh)
            {
                // The lazy match removes each tag on its own, so "<b>5</b>" becomes "5" on the
                // second mesh.
                subMesh.text = System.Text.RegularExpressions.Regex.Replace(_text, @"<.*?>", "");
            }
            if (ngMesh)
            {
                ngMesh.text = _text;
            }

            if (backPanel && subMesh)
            {

				backPanel.GetComponent<Renderer>().bounds.Encapsulate(subMesh.GetComponent<Renderer>().bounds);
            }
        }
    }

    public string wrapText
    {
        get
        {
            return text;
        }
        set
        {
            text = ResolveTextSize(value, overrideWrapSize); //show text with a max length of x
        }
    }

    /// <summary>
    /// Greedy word wrap: each word is joined with a leading space, and a line breaks when adding
    /// the next word would pass lineLength. With length 10, "aa bbb cccc dd" gives " aa bbb" then
    /// "cccc dd", and the leading space of the first line is cut at the end.
    /// </summary>
    string ResolveTextSize(string input, int lineLength)
    {
        // Split string by char " "   
        string[] words = input.Split(" "[0]);

        // Prepare result
        string result = "";

        // Temp line string
        string line = "";

        // for each all words     
        foreach (string s in words)
        {
            // Append current word into line
            string temp = line + " " + s;

            // If line length is bigger than lineLength Then
            if (temp.Length > lineLength)
            {

                // Append current line into result
                result += line + "\n";
                // Remain word append into new line
                line = s;
            } else
            {

                // Append current word into current line
                line = temp;
            }
        }

        // Append last line into result   
        result += line;

        // Remove first " " char
        return result.Substring(1, result.Length - 1);
    }

    void findSubParts()
    {
        if (mainMesh == null)
        {
            mainMesh = GetComponent<TextMesh>();
        }
        if (subMesh == null)
        {
            foreach (Transform t in transform)
            {
                TextMesh childMesh = t.GetComponent<TextMesh>();
                if (childMesh != null)
                {
                    // When there are several child text meshes, the last one found is used.
                    subMesh = childMesh;
                }
            }
        }

        if (ngMesh == null)
        {
            ngMesh = GetComponent<UILabel>();
        }
        if (backPanel == null)
        {
            foreach (Transform t in transform)
            {
                if (t.name.ToLower() == "backpanel")
                {
                    backPanel = t.gameObject;
                }
            }
        }
    }

    void Start()
    {
        findSubParts();
    }
}
