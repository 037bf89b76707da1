/*
 * Base behaviour for demo scenes: each level load fades in from black, Escape fades out and then
 * loads the menu scene, and Menu or Return toggles the protected visible flag for subclasses to
 * read.
 */
using UnityEngine;

public abstract class SS_DemoGUI : MonoBehaviour
{
    public Texture2D Logo;
    protected bool visible = true;


    protected virtual void OnLevelWasLoaded( int level )
    {
        Application.targetFrameRate = 10000;
        Screen.sleepTimeout = -1;

        SS_CameraFade.StartAlphaFade( Color.black, true, 0.5f, 0.5f );
    }


    protected virtual void OnDestroy()
    {
        Screen.sleepTimeout = -2;
    }

    
    protected virtual void Start()
    {
        // Turns off GUI layout for this component's OnGUI calls.
        useGUILayout = false;
    }


    protected virtual void Update()
    {
        if( Input.GetKeyDown( KeyCode.Escape ) )
            SS_CameraFade.StartAlphaFade( Color.black, false, 0.5f, 0, () => Application.LoadLevel( "SS_Menu" ) );

        if( Input.GetKeyDown( KeyCode.Menu ) || Input.GetKeyDown( KeyCode.Return ) )
            visible = !visible;
    }
}
