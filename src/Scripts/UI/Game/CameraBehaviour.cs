/*
 * Drives the main orthographic camera in three modes. During gameplay, Update eases it toward the
 * target plus offset, clamped to level bounds at a fixed height. In the menu, vertical drags slide
 * it along Z between window positions, and release snaps to a neighbouring window or back. Before
 * a level starts, drags pan the world preview, and release hands the averaged drag to a per-frame
 * damping loop run from Update.
 */
using DG.Tweening;
using UnityEngine;

public class CameraBehaviour : MonoBehaviour
{
    public static CameraBehaviour instance;

    private Camera mCam;

    /// <summary>
    /// Size used at level start and in menus; StartGame tweens down from it.
    /// </summary>
    private float startSize = 15f;
    public float endSize = 8f;

    public CameraMenuState state;
    
    public Transform target;
    public bool canMove;
    
    public bool clampPosition = true;
    
    public Vector3 offset;
    public float smooth;
    
    [Header("MIN/MAX for GAMEPLAY")]
    public float minX;
    public float maxX;

    public float minZ;
    public float maxZ;

    public float height;

    public Vector3 menuCameraPosition;
    public Vector3 marketCameraPosition;
    public Vector3 labCameraPosition;
    
    public float movedAmount;

    public bool moving;
    public bool canScroll = true;

    /// <summary>
    /// Viewport position of the pointer on the previous drag frame; each drag works on the
    /// difference from it.
    /// </summary>
    public Vector3 lastVp;

    public float moveAmount;
    public float velocity;
    public float dampingFactor = 2f;

    public float swipeMaxSpeed;

    /// <summary>
    /// Scales the menu drag speed by the camera's Z distance from the current window's position.
    /// </summary>
    public AnimationCurve velocityByDistanceToCenter;

    public Vector3 movedAmountXZ;

    /// <summary>
    /// Sum of world-preview drag steps and their frame count. On release one is divided by the
    /// other to get the starting inertia.
    /// </summary>
    private Vector3 totalAmount;
    private bool damping;
    private int framesCount;
    private float dampen;

    private void Awake()
    {
        instance = this;
        
        // Captures the initial height; every positioning method forces y back to this value.
        height = transform.position.y;
        
        mCam = GetComponent<Camera>();
        
    }

    private void Start()
    {
        
        
    }

    public void Initialize(int _maxZ, int maxX)
    {
        // For example, a level passing 40 and 20 gives maxZ 32 and maxX 30. minX is fixed at 6,
        // and minZ keeps its inspector value.
        this.maxZ = _maxZ - 8;
        this.maxX = maxX + 10;
        this.minX = 6f;
    }


    private void Update()
    {
        if (GameManager.instance.state == GameManager.GameState.Starting)
        {
            InputWorldPreview();
        }

        if (canMove)
        {
            var screenCenter = target.transform.position + offset;
            var c = transform.position;

            // Covers a fraction smooth * deltaTime of the remaining gap each frame. For example,
            // smooth 5 at 60 fps closes about 8 percent, easing out as the camera nears the
            // target.
            var pos = Vector3.Lerp(c, screenCenter, smooth * Time.deltaTime);
            
            if (clampPosition)
            {
                pos.x = Mathf.Clamp(pos.x, minX, maxX);
                pos.z = Mathf.Clamp(pos.z, minZ, maxZ);
            }

            pos.y = height;
            transform.position = pos;

            
        }
    }

    /// <summary>
    /// Uses the same clamped target as Update, but reaches it with a tween that the caller can
    /// chain on.
    /// </summary>
    public Tweener CenterCameraOnPlayer(float t, float delay)
    {
        var screenCenter = target.transform.position + offset;
        
        if (clampPosition)
        {
            screenCenter.x = Mathf.Clamp(screenCenter.x, minX, maxX);
            screenCenter.z = Mathf.Clamp(screenCenter.z, minZ, maxZ);
        }

        screenCenter.y = height;

        return transform.DOMove(screenCenter, t).SetDelay(delay);

    }

    public void SetFinalPosition()
    {
        var screenCenter = WorldGenerator.instance.startPointBlock.walkPosition + offset;
        
        var pos = screenCenter;
        
        if (clampPosition)
        {
            pos.x = Mathf.Clamp(pos.x, minX, maxX);
            pos.z = Mathf.Clamp(pos.z, minZ, maxZ);
        }

        pos.y = height;
        transform.position = pos;
    }

    public void SetStartCamera()
    {
        Debug.Log("Set start camera");
        SetFinalPosition();
        mCam.orthographicSize = startSize;
    }

    public void SetTutorialStartCamera()
    {
        Debug.Log("Set tutorial start camera");
        SetFinalPosition();
        mCam.orthographicSize = endSize;
    }
    
    public void SetMenuCamera()
    {
        transform.position = MenuManager.instance.GetCurrentWindow().camPosition;
        mCam.orthographicSize = startSize;
    }
    
    public void StartGame()
    {

        // Other world types keep the current size.
        if (GameManager.instance.worldType == WorldType.LAB)
        {
            mCam.DOOrthoSize(6.5f, 1f);
        }else if (GameManager.instance.worldType == WorldType.FOREST)
        {
            mCam.DOOrthoSize(endSize, 1f);
        }
        
    }

    public Tweener MoveToWindow(BaseWindow window)
    {
        var menuWindow = MenuManager.instance.menu_windows.Find(mw => (mw.mWindow == window));
        return transform.DOMove(menuWindow.camPosition, .3f);
    }

    #region INPUT
    
    public void ButtonDownMenu()
    {
        if(!canScroll) return;
        
        // Stops any running snap tween so the drag starts from the current position.
        transform.DOKill();
        moving = true;
        lastVp = mCam.ScreenToViewportPoint (Input.mousePosition);
        movedAmount = 0;
    }
    
    public void ButtonUpMenu()
    {
        if(!canScroll) return;
        
        moving = false;
        
        // Beyond 1.5 units from the current window along Z, the release changes window. Below it
        // and not at index 0 goes back; above it and below index 3 goes forward; otherwise the
        // camera tweens back. Within 1.5 units, OnShowWindow re-centers on the same window.
        if (Mathf.Abs(transform.position.z - MenuManager.instance.GetCurrentWindow().camPosition.z) > 1.5f)
        {
            if (transform.position.z < MenuManager.instance.GetCurrentWindow().camPosition.z &&
                MenuManager.instance.window_index > 0)
            {
                MenuManager.instance.OnClickPreviousWindow();
                OnChangeWithButton();
            }else if (transform.position.z > MenuManager.instance.GetCurrentWindow().camPosition.z &&
                      MenuManager.instance.window_index < 3)
            {
                MenuManager.instance.OnClickNextWindow();
                OnChangeWithButton();
            }
            else
            {
                MoveToWindow(MenuManager.instance.GetCurrentWindow().mWindow);
            }
        }
        else
        {
            MenuManager.instance.GetCurrentWindow().mWindow.OnShowWindow();
        }


    }

    public void OnDragMenu()
    {
        Vector3 vp = mCam.ScreenToViewportPoint (Input.mousePosition);
        movedAmount = vp.y - lastVp.y;
        lastVp = vp;

        velocity = velocityByDistanceToCenter.Evaluate(Mathf.Abs(transform.position.z - MenuManager.instance.GetCurrentWindow().camPosition.z));
        // For example, a 0.02 viewport drag with moveAmount 1 and a curve value of 1 gives 0.02,
        // which the translation below turns into 1 unit along local -Z.
        movedAmount = movedAmount * moveAmount * velocity;
        
        movedAmount = Mathf.Clamp(movedAmount, -swipeMaxSpeed, swipeMaxSpeed);
        
        mCam.transform.Translate( new Vector3( 0f, 0f, -50f) * movedAmount);
    }

    public void ButtonDownWorldPreview()
    {
        totalAmount = Vector3.zero;
        framesCount = 0;
        damping = false;
        
        transform.DOKill();
        moving = true;
        lastVp = mCam.ScreenToViewportPoint (Input.mousePosition);
        movedAmountXZ = Vector3.zero;
    }
    
    public void ButtonUpWorldPreview()
    {
        moving = false;
        damping = true;
        // The average per-frame step becomes the release velocity. For example, 10 frames
        // totalling (0.5, 0.2, 0) give (0.05, 0.02, 0); a tap with no drag frames gives zero.
        movedAmountXZ = framesCount > 0 ? totalAmount / framesCount : Vector3.zero;
        
    }
    
    public void OnDragWorldPreview()
    {
        Vector3 vp = mCam.ScreenToViewportPoint (Input.mousePosition);
        movedAmountXZ = vp - lastVp;
        lastVp = vp;

        velocity = 43f;
        movedAmountXZ = movedAmountXZ * moveAmount * velocity;
        // Drops the viewport z component so only the two screen axes pan.
        movedAmountXZ = new Vector3(movedAmountXZ.x, movedAmountXZ.y, 0f);
        
        framesCount++;
        totalAmount += movedAmountXZ;
        
        // Negative so the world follows the pointer.
        mCam.transform.Translate( -movedAmountXZ );
    }

    public void InputWorldPreview()
    {
        if (damping)
        {
            // Decay is per frame, not per second. With dampingFactor 2, a 0.05 step halves each
            // frame and stops after six frames, once it falls below 0.001.
            movedAmountXZ = movedAmountXZ / dampingFactor;
            if (movedAmountXZ.magnitude < .001f)
            {
                damping = false;
            }

            mCam.transform.Translate(-movedAmountXZ);
        }
    }
    #endregion

    public void OnChangeWithButton()
    {
        moving = false;

        CameraBehaviour.instance.canScroll = false;

        // Blocks new menu drags for 0.3 seconds, the length of the MoveToWindow tween.
        Invoke("CanScroll",.3f);
    }
    
    void CanScroll()
    {
        canScroll = true;
    }
    
    
}
