/*
 * Holds the scene's game camera with its companion components and drives one camera transition at
 * a time. Init finds the object named GameCamera and caches its Camera, transform, CameraFollow
 * and CameraHider, and it builds a CameraModifier only in capture mode. A start method stores a
 * transition with its follow target or focus point. Each Update then advances that transition on
 * the camera and rechecks hideable objects. Once the transition is complete, Update resets and
 * clears it, so IsTransitioning turns false.
 */
using UnityEngine;

public class CameraSystem : MonoBehaviour {
    
    // CameraSystem members
    private GameObject gameCameraObject;
    private Camera gameCamera; 
    private Transform gameCameraTransform;
    private CameraFollow gameCameraFollow;
    private CameraHider gameCameraHider;
    private CameraModifier gameCameraModifier = null;
    
    // Camera transition members
    private CameraTransition currentTransition;
    
    //-------------------- PROPERTIES ---------------------//
    
    public GameObject GameCameraObject { 
        get { return gameCameraObject; }
    }
    
    public Camera GameCamera {
        get { return gameCamera; }
    }
    
    public Transform GameCameraTransform {
        get { return gameCameraTransform; }
    }
    
    public CameraFollow GameCameraFollow {
        get { return gameCameraFollow; }
    }
    
    public CameraHider GameCameraHider {
        get { return gameCameraHider; }
    }
    
    public CameraModifier GameCameraModifier {
        get { return gameCameraModifier; }
    }
    
    public CameraTransition CurrentTransition {
        get { return currentTransition; }
    }
    
    public CameraTransition[] Transitions {
        // Read through CameraSettings on every access, so it always reflects whichever camera
        // option is current.
        get { return CameraSettings.CurrentCameraOption.Transitions; }
    }
    
    public bool IsTransitioning {
        get { return currentTransition != null; }
    }
    
    // Initialize the camera system
    public void Init() {
        gameCameraObject  = GameObject.Find("GameCamera");
        gameCamera = gameCameraObject.GetComponent<Camera>();       
        gameCameraTransform = gameCameraObject.transform;
        gameCameraFollow = gameCameraObject.GetComponent<CameraFollow>();
        gameCameraHider = gameCameraObject.GetComponent<CameraHider>();
        // Outside capture mode the modifier stays null, and Update checks for null before calling
        // it.
        if(Constants.CAPTURE_MODE) gameCameraModifier = new CameraModifier(this);
    }
    
    public void StartTransitionFollowTarget(CameraTransition transition, Transform followTargetTransform) {
        // Replaces any transition in progress. Init must have run first, because Update then uses
        // the cached camera and hider every frame.
        currentTransition = transition;
        currentTransition.FollowTargetTransform = followTargetTransform;
    }
    
    public void StartTransitionFocusPoint(CameraTransition transition, Vector3 focusPoint) {
        currentTransition = transition;
        currentTransition.FocusPoint = focusPoint;
    }
    
    /*
     * =================================================
     *  Update
     * =================================================
     */
    void Update() {
        if(gameCameraModifier != null) gameCameraModifier.Update();
        
        if(currentTransition != null) {
            currentTransition.AdvanceTransition(gameCamera);
            gameCameraHider.CheckHideableObjects();
            
            if (currentTransition.IsComplete) {
                // Reset receives the camera before the reference is dropped. From the next frame
                // IsTransitioning is false and nothing advances.
                currentTransition.Reset(gameCamera);
                currentTransition = null;
            }
        }
    }
}
