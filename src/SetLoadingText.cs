/*
 * Sets the assigned label to LOADING in Awake, before any Start runs.
 */
using UnityEngine;

public class SetLoadingText : MonoBehaviour
{
    [SerializeField]
    private UILabel _loadingLabel;

    const string LOADING_TEXT = "LOADING";
    
    private void Awake()
    {
        _loadingLabel.text = LOADING_TEXT;
    }

}
