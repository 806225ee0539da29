// Place-holders for the GalvoDex app's types whose first-commit files come into the build with issue 12
// (GalvoDexAppDetails.cs, GalvoDexAppWebView.cs) and issue 13 (GalvoDexAppRegistration.cs); this file goes then.
using System.Collections;
using UnityEngine;

public class GalvoDexAppRegistration : MonoBehaviour { }
