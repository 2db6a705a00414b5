/*
 * Controls the main camera during a level: it letterboxes the viewport to 16:9, animates in on
 * level start and toward a tower on level over, pans by drag or screen-edge scroll, zooms with the
 * wheel, shakes, and tints the rendered image. Update runs on unscaled time every frame. It keeps
 * z non-positive, eases the tone toward its target, then runs input and shake according to
 * cameraState. Level events arrive through CameraManager. Map bounds, cursor position and input
 * settings come from other singletons.
 */
using DG.Tweening;
using UnityEngine;

public class CameraController : Singleton<CameraController>
{
    /// <summary>
    /// Current per-channel multipliers sent to customToneMaterial in OnRenderImage; Update moves
    /// them toward targetToneValue.
    /// </summary>
    public Vector3 colorToneValue = new Vector3(1f, 1f, 1f);
    public Material customToneMaterial;

    /// <summary>
    /// Units per second of unscaled time that colorToneValue travels toward targetToneValue;
    /// SetScreenTone sets it so the change takes the requested duration.
    /// </summary>
    private float fadeSpeed;
    private Vector3 targetToneValue;

    public ParticleSystem[] snowParticle, windParticle, stormParticle;

    [Header("摄像机移动")] public float minMoveDistance;
    public float screenEdgeBorder, autoMoveSpeed, maxMoveSpeed;
    public float slideTime;

    private float dragAcc;

    private Vector3 lastMousePosition;

    private float leftMoveBound, rightMoveBound, upMoveBound, downMoveBound;
    private bool startDrag;
    private Vector2 dragSpeed;

    [Header("摄像机缩放")] public float zoomSpeed;
    public float zoomSpeedTouch;
    public float minZoom, maxZoom, zoomAnimeSpeed;
    public Ease zoomEase;

    /// <summary>
    /// Starts Locked, so drag, edge scroll and zoom stay off until the level-start zoom tween
    /// completes and switches to Free.
    /// </summary>
    private CameraState cameraState = CameraState.Locked;
    private Vector2 oldTouchVector;
    private float oldTouchDistance;
    private Vector2?[] oldTouchPositions = new Vector2?[2] { null, null };

    [Header("动画相关")] public Transform shakeTransform;
    public float startSize, targetSize, scaleDuration;
    public Ease scaleEase;

    public float gameOverMoveDuration;
    public Ease gameOverMoveEase, gameOverSetSizeEase, gameOverScaleEase;
    public float gameOverStartSize, gameOverScaleDuration, gameOverTargetSize;

    /// <summary>
    /// World offset of the shake transform currently added to the camera position; ShakeEffect
    /// removes the old offset before adding the new one, so offsets never pile up.
    /// </summary>
    private Vector3 startShakeDeltaPos;
    private bool useShakeEffect;
    private bool levelStart;

    private Vector3 MouseWorldPosition => Singleton<CursorManager>.Instance.MouseWorldPos;

    #region 生成与销毁

    protected override void Awake()
    {
        base.Awake();
        startShakeDeltaPos = shakeTransform.localPosition;
        useShakeEffect = false;

        targetToneValue = colorToneValue;

        ResetCameraScale();
    }

    public void ResetCameraScale()
    {
        int width = Screen.width, height = Screen.height;
        Debug.Log($"CurrentResolution: {width}x{height}");
        // Fits a 16:9 viewport: taller screens get full width with bars top and bottom, wider ones
        // full height with bars left and right. Example: 1920x1200 gives height 1080/1200 = 0.9
        // and y = 0.05; 2560x1080 gives width 1920/2560 = 0.75 and x = 0.125.
        if (9f / 16f <= (float)height / width)
        {
            Camera.main.rect = new Rect(0, (1.0f - (1080f / (1920f / width * height))) / 2, 1f,
                1080f / (1920f / width * height));
        }
        else
        {
            Camera.main.rect = new Rect((1.0f - (1920f / (1080f / height * width))) / 2, 0f,
                1920f / (1080f / height * width), 1.0f);
        }
    }
    #endregion

    private void Update()
    {
        // Flips a positive z to negative so the camera stays on the negative side, where
        // SetMoveBound pins it at -10.
        if (transform.position.z > 0)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, -transform.position.z);
        }

        // Moves at most one step per frame and snaps once the remaining distance is no more than a
        // step, so it lands exactly on the target.
        if (fadeSpeed * Time.unscaledDeltaTime < (targetToneValue - colorToneValue).magnitude)
        {
            colorToneValue += (targetToneValue - colorToneValue).normalized * fadeSpeed * Time.unscaledDeltaTime;
        }
        else
        {
            colorToneValue = targetToneValue;
        }

        // ShakeEffect runs in both states, so shakes still show while input is locked.
        switch (cameraState)
        {
            case CameraState.Free:
                HandleCameraMovement();
                HandleCameraZoom();
                ShakeEffect();
                break;
            case CameraState.Locked:
                ShakeEffect();
                break;
        }
    }

    // 开始游戏时镜头移到主炮位置并缩放到目标大小
    public void OnLevelStartEvent(LevelData_SO levelData)
    {
        useShakeEffect = true;
        levelStart = true;
        SetCameraState(CameraState.Locked);
        SetMoveBound();
        Camera.main.transform.position =Singleton<LevelDataManager>.Instance.GetMainSunnyTowerPosition() + new Vector3(0f, 0f, -10f);
        // Stops tweens still running on the camera, such as a zoom or game-over animation, before
        // the size is reset to startSize.
        Camera.main.DOKill();
        Camera.main.orthographicSize = startSize;
        // Unscaled update lets the intro play even when the time scale is 0.
        Camera.main.DOOrthoSize(targetSize, scaleDuration).SetEase(scaleEase).SetUpdate(true).OnComplete(
            () => { SetCameraState(CameraState.Free); });
    }

    // 结束游戏时镜头缩放到死亡太阳炮台大小
    public void OnLevelOverEvent(bool isVictory, bool selfKill)
    {
        SetCameraState(CameraState.Locked);
        levelStart = false;
        if (!selfKill)
        {
            // Removes the applied shake offset and zeroes it, so the move to the death tower
            // starts from the unshaken position.
            transform.position -= startShakeDeltaPos;
            startShakeDeltaPos = Vector3.zero;
            transform.position += startShakeDeltaPos;
            Camera.main.transform.DOMove(Singleton<LevelDataManager>.Instance.GetDeathSunnyTowerPosition() + new Vector3(0f, 0f, -10f),
                gameOverMoveDuration).SetEase(gameOverMoveEase);
            // Two-stage zoom: reach gameOverStartSize during the move, then go to
            // gameOverTargetSize over gameOverScaleDuration.
            Camera.main.DOOrthoSize(gameOverStartSize, gameOverMoveDuration).SetEase(gameOverSetSizeEase).OnComplete(
                () =>
                {
                    Camera.main.DOOrthoSize(gameOverTargetSize, gameOverScaleDuration).SetEase(gameOverScaleEase)
                        .OnComplete(
                            () => { });
                });
        }
    }

    public void ShakeEffect()
    {
        if (!useShakeEffect)
        {
            return;
        }

        // Swaps the old offset for the shake transform's current offset from the camera, so the
        // camera follows the displacement of a running ShakeCamera tween.
        transform.position -= startShakeDeltaPos;
        startShakeDeltaPos = shakeTransform.position - transform.position;
        transform.position += startShakeDeltaPos;
    }

    public void ShakeCamera(float duration = .4f, float strength = .05f)
    {
        // Vibrato 10, randomness 90, no snapping, fade-out on; the unscaled update lets shakes
        // play while paused.
        shakeTransform
            .DOShakePosition(duration, strength, 10, 90f, false, true)
            .SetEase(Ease.Linear)
            .SetUpdate(true);
    }

    public void SetScreenTone(Vector3 color, float duration = 2)
    {
        targetToneValue = color;
        if (duration != 0)
        {
            // Speed is set so the distance is covered in duration seconds. Example: (1,1,1) to
            // (1,0,0) is about 1.414 apart, so duration 2 gives about 0.707 per second. Zero
            // duration jumps straight to the color.
            fadeSpeed = Vector3.Distance(targetToneValue, colorToneValue) / duration;
        }
        else
        {
            colorToneValue = color;
        }
    }

    public void SetMoveBound()
    {
        leftMoveBound = Singleton<MapDataManager>.Instance.LeftBound;
        upMoveBound = Singleton<MapDataManager>.Instance.UpBound;
        rightMoveBound = Singleton<MapDataManager>.Instance.RightBound;
        downMoveBound = Singleton<MapDataManager>.Instance.DownBound;
        // Clamps the camera into the map bounds and pins z at -10; it is called after every drag
        // and edge-scroll step.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, leftMoveBound, rightMoveBound),
            Mathf.Clamp(transform.position.y, downMoveBound, upMoveBound), -10);
    }

    #region 视角移动

    public void SetCameraState(CameraState state)
    {
        cameraState = state;
    }

    public bool CheckMouseButtonDown()
    {
        bool check = false;
        // MovementMode picks which buttons can drag, and AllButton accepts either, so the result
        // is true if any allowed button went down this frame.
        if (Singleton<OpinionManager>.Instance.MovementMode == MouseMovementMode.LeftButton ||
            Singleton<OpinionManager>.Instance.MovementMode == MouseMovementMode.AllButton)
        {
            if (Input.GetMouseButtonDown(0))
            {
                check = true;
            }
        }

        if (Singleton<OpinionManager>.Instance.MovementMode == MouseMovementMode.RightButton ||
            Singleton<OpinionManager>.Instance.MovementMode == MouseMovementMode.AllButton)
        {
            if (Input.GetMouseButtonDown(1))
            {
                check = true;
            }
        }

        return check;
    }

    public bool CheckMouseButton()
    {
        bool check = false;
        if (Singleton<OpinionManager>.Instance.MovementMode == MouseMovementMode.LeftButton ||
            Singleton<OpinionManager>.Instance.MovementMode == MouseMovementMode.AllButton)
        {
            if (Input.GetMouseButton(0))
            {
                check = true;
            }
        }

        if (Singleton<OpinionManager>.Instance.MovementMode == MouseMovementMode.RightButton ||
            Singleton<OpinionManager>.Instance.MovementMode == MouseMovementMode.AllButton)
        {
            if (Input.GetMouseButton(1))
            {
                check = true;
            }
        }

        return check;
    }

    private void HandleCameraMovement()
    {
        if (cameraState == CameraState.Locked)
        {
            startDrag = false;
            dragSpeed = Vector2.zero;
            return;
        }

        // A drag starts only on a press that is not over UI, so clicks on UI never pan the camera.
        if (CheckMouseButtonDown() && !Singleton<CursorManager>.Instance.InteractWithUI())
        {
            startDrag = true;
            lastMousePosition = MouseWorldPosition;
        }

        if (!CheckMouseButton())
        {
            startDrag = false;
        }

        if (CheckMouseButton() && startDrag)
        {
            var movement = MouseWorldPosition - lastMousePosition;
            // Deltas within minMoveDistance return before lastMousePosition is updated, so small
            // motions add up until they pass the threshold.
            if (Vector3.Distance(lastMousePosition, MouseWorldPosition) <= minMoveDistance)
            {
                return;
            }

            // Moving opposite to the mouse delta keeps the world point under the cursor in place,
            // like grabbing the map.
            transform.position -= movement;
            SetMoveBound();
        }
        else
        {
            if (Singleton<OpinionManager>.Instance.AutoBorderMove)
            {
                Vector3 velocity = Vector3.zero;
                if (Input.mousePosition.x < screenEdgeBorder)
                {
                    velocity.x = -1;
                }
                else if (Input.mousePosition.x > Screen.width - screenEdgeBorder)
                {
                    velocity.x = 1;
                }

                if (Input.mousePosition.y < screenEdgeBorder)
                {
                    velocity.y = -1;
                }
                else if (Input.mousePosition.y > Screen.height - screenEdgeBorder)
                {
                    velocity.y = 1;
                }

                velocity *= autoMoveSpeed;
                // Scaling by orthographicSize / 5 keeps the on-screen scroll speed steady across
                // zoom levels: at size 10 the camera moves twice as many world units as at size 5.
                transform.Translate(velocity * Time.unscaledDeltaTime * (Camera.main.orthographicSize / 5f));
                SetMoveBound();
            }

            if (dragSpeed.magnitude > 0)
            {
                if (dragSpeed.magnitude < Time.unscaledDeltaTime * dragAcc)
                {
                    dragSpeed = Vector2.zero;
                }
                else
                {
                    dragSpeed -= Time.unscaledDeltaTime * dragAcc * dragSpeed.normalized;
                }
            }
        }

        lastMousePosition = MouseWorldPosition;
    }

    #endregion

    #region 视角缩放

    private void HandleCameraZoom()
    {
        var axis = Input.GetAxis("Mouse ScrollWheel");

        // A positive scroll shrinks orthographicSize and zooms in; with no scroll, or with the
        // cursor over UI, nothing changes.
        if (axis == 0 || Singleton<CursorManager>.Instance.InteractWithUI())
        {
            return;
        }

        // Completing the running zoom tween first makes before the finished size, so fast
        // scrolling stacks changes instead of restarting from a value partway through.
        Camera.main.DOKill(true);
        float before = Camera.main.orthographicSize;
        float after = Camera.main.orthographicSize - axis * zoomSpeed;
        Camera.main.orthographicSize = Mathf.Clamp(after, minZoom, maxZoom);
        Camera.main.orthographicSize = before;
        // Duration grows with the size change. Example: axis 0.1, zoomSpeed 5 and zoomAnimeSpeed
        // 10 give a change of 0.5 over 0.05 seconds. The target is clamped to minZoom..maxZoom.
        Camera.main.DOOrthoSize(Mathf.Clamp(after, minZoom, maxZoom), Mathf.Abs(after - before) / zoomAnimeSpeed)
            .SetEase(zoomEase)
            .SetUpdate(true);
    }

    #endregion

    #region 屏幕视觉效果

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Outside the battle scene the image is copied unchanged; inside it, the tone material
        // multiplies each channel by colorToneValue.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex !=
            Singleton<ConstManager>.Instance.gameConstConfig.battleSceneIndex)
        {
            Graphics.Blit(source, destination);
            return;
        }

        customToneMaterial.SetFloat("_RedValue", colorToneValue.x);
        customToneMaterial.SetFloat("_GreenValue", colorToneValue.y);
        customToneMaterial.SetFloat("_BlueValue", colorToneValue.z);
        Graphics.Blit(source, destination, customToneMaterial);
    }
    #endregion
}
