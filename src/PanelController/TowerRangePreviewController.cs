/*
 * Shows an animated attack-range overlay for a tower. The tower is either the prefab picked for
 * building or a placed tower that was clicked. Handlers forwarded from UIManager set selectedTower
 * and the mode flags. SetPreviewRadio sizes the sprites from the tower's ranges, and
 * EnableRangeAnime or DisableRangePreview tweens them in or out. While buildMode and
 * useRangePreview are both true, Update moves the overlay with the mouse. Show and hide calls do
 * nothing until OnLevelLoadedEvent sets levelStarted, and ResetData restores the alphas captured
 * in Awake.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

public class TowerRangePreviewController : MonoBehaviour
{
    [Header("范围显示")]
    public GameObject posParent;
    public SpriteRenderer rangePreview;
    public SpriteMask minRangePreview;
    public SpriteRenderer girdPreview;
    /// <summary>
    /// Set from the prefab's Tower on a build click, or from the clicked tower; the sell and death
    /// handlers hide the overlay only when their tower is this same reference.
    /// </summary>
    private Tower selectedTower;
    private bool useRangePreview;
    private bool buildMode;
    /// <summary>
    /// Gates EnableRangePreview and DisableRangePreview; it is true from OnLevelLoadedEvent until
    /// OnDisableUIEvent.
    /// </summary>
    private bool levelStarted = false;
    [Header("动画相关")]
    public Vector3 deltaLocalScale;
    public float moveDuration;
    public Ease moveEase;
    public Ease moveOutEase;
    public float fadeDuration;
    public Ease fadeEase;
    private Vector3 startLocalScale;
    private Vector3 startMinRangeLocalScale;
    /// <summary>
    /// Alpha values read in Awake, before any tween zeroes them; every fade-in targets these
    /// values, and ResetData puts them back.
    /// </summary>
    private float startRangePreviewFade;
    private float startGirdPreviewFade;
    public void Awake()
    {
        startRangePreviewFade = rangePreview.color.a;
        startGirdPreviewFade = girdPreview.color.a;
    }
    public void Update()
    {
        if(buildMode && useRangePreview){
            // Checked every frame, so the overlay hides while the cursor is over UI and shows
            // again as soon as the cursor leaves it.
            if (CursorManager.Instance.InteractWithUI())
            {
                posParent.SetActive(false);
            }
            else
            {
                posParent.SetActive(true);
            }
            // Moves the overlay to whatever MapDataManager.WorldPosToGirdMedium returns for the
            // mouse world position.
            posParent.transform.position = MapDataManager.Instance.WorldPosToGirdMedium(CursorManager.Instance.MouseWorldPos);
        }
    }
    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        ResetData();
        levelStarted = true;
    }
    public void OnClickBuildButtonEvent(GameObject towerPrefab)
    {
        buildMode = true;
        // The ranges come from the Tower component on the prefab object itself.
        selectedTower = towerPrefab.GetComponent<Tower>();
        SetPreviewRadio(selectedTower);
        EnableRangePreview();
    }
    public void OnBuildModeExitEvent(bool hasbuild)
    {
        buildMode = false;
        DisableRangePreview();
    }
    public void OnTowerSellEvent(Tower tower)
    {
        if(tower == selectedTower)
        {
            DisableRangePreview();
        }
    }
    public void OnTowerDeathEvent(Tower tower)
    {
        if(tower == selectedTower)
        {
            DisableRangePreview();
        }
    }
    public void OnTowerDegradeEvent(Tower tower)
    {
        // Re-sizes from selectedTower rather than the argument, then replays the grow-in
        // animation; useRangePreview and the position stay as they were.
        SetPreviewRadio(selectedTower);
        EnableRangeAnime();
    }
    public void OnClickUpgradeButtonEvent()
    {
        SetPreviewRadio(selectedTower);
        EnableRangeAnime();
    }
    public void OnClickTowerEvent(Tower tower)
    {
        selectedTower = tower;
        SetPreviewRadio(selectedTower);
        EnableRangePreview();
        // Placed on the clicked tower; Update moves the overlay only in build mode, so it stays
        // here.
        posParent.transform.position = selectedTower.transform.position;
    }
    public void OnClickEmptyEvent()
    {
        DisableRangePreview();
    }
    public void SetPreviewRadio(Tower tower)
    {
        // Each axis is AttackRange / 0.5, which is twice the range: an AttackRange of 3 gives a
        // localScale of (6, 6, 0).
        rangePreview.transform.localScale = new Vector3(tower.AttackRange / 0.5f, tower.AttackRange / 0.5f);
        startLocalScale = rangePreview.transform.localScale;
        // Reset to zero first, so a tower without a minimum range leaves the mask at zero scale,
        // which the show and hide code treats as nothing to show. startMinRangeLocalScale
        // therefore always records zero.
        minRangePreview.transform.localScale = new Vector3(0, 0);
        startMinRangeLocalScale = minRangePreview.transform.localScale;
        // MegaCastTower is tested before CastTower, so a tower matching both takes this branch;
        // minRange is doubled the same way, so 1.5 gives 3.
        if (tower is MegaCastTower)
        {
            var megaCastTower = tower as MegaCastTower;
            minRangePreview.transform.localScale = new Vector3(megaCastTower.minRange / 0.5f, megaCastTower.minRange / 0.5f);
        }
        else if (tower is CastTower)
        {
            var castTower = tower as CastTower;
            minRangePreview.transform.localScale = new Vector3(castTower.minRange / 0.5f, castTower.minRange / 0.5f);
        }
    }
    public void OnEnableUIEvent(LevelData_SO levelData)
    {
    }
    public void OnDisableUIEvent(bool isVictory)
    {
        // The hide animation must start before levelStarted is cleared, because
        // DisableRangePreview returns early once the flag is false.
        DisableRangePreview();
        levelStarted = false;
    }
    public void OnLevelOverEvent(bool isVictory)
    {
    }
    public void ResetData()
    {
        selectedTower = null;
        useRangePreview = false;
        buildMode = false;
        // Resets this component's own transform, separate from the sprite scales set by
        // SetPreviewRadio.
        this.transform.localScale = new Vector3(1f, 1f, 1f);
        rangePreview.color = new Color(rangePreview.color.r, rangePreview.color.g, rangePreview.color.b, startRangePreviewFade);
        minRangePreview.enabled = false;
        girdPreview.color = new Color(girdPreview.color.r, girdPreview.color.g, girdPreview.color.b, startGirdPreviewFade);
    }
    public void EnableRangePreview()
    {
        if (!levelStarted)
        {
            return;
        }
        useRangePreview = true;
        posParent.SetActive(true);
        EnableRangeAnime();
    }
    public void EnableRangeAnime()
    {
        // Kills the running tweens first, so a half-finished hide cannot keep shrinking or fading
        // the sprite. Its OnComplete, which would hide posParent, is dropped as well.
        rangePreview.DOKill();
        rangePreview.transform.DOKill();
        // A zero x scale means there is nothing to show. Alpha is set to 0, and the scale tween
        // uses From, so the sprite grows from startLocalScale - deltaLocalScale back to the size
        // just set while it fades up to the captured alpha. SetUpdate(true) keeps these tweens
        // running regardless of Time.timeScale.
        if(rangePreview.transform.localScale.x != 0)
        {
            rangePreview.color = new Color(rangePreview.color.r, rangePreview.color.g, rangePreview.color.b, 0);
            rangePreview.transform.DOScale(startLocalScale - deltaLocalScale, moveDuration).From().SetEase(moveEase).SetUpdate(true);
            rangePreview.DOFade(startRangePreviewFade, fadeDuration).SetEase(fadeEase).SetUpdate(true);
        }
        minRangePreview.DOKill();
        minRangePreview.transform.DOKill();
        // The minimum-range mask is only switched on, not animated.
        if (minRangePreview.transform.localScale.x != 0)
        {
            minRangePreview.enabled = true;
        }
        girdPreview.DOKill();
        girdPreview.color = new Color(girdPreview.color.r, girdPreview.color.g, girdPreview.color.b, 0);
        girdPreview.DOFade(startGirdPreviewFade, fadeDuration).SetEase(fadeEase).SetUpdate(true);
    }
    public void DisableRangePreview()
    {
        if (!levelStarted)
        {
            return;
        }
        useRangePreview = false;
        // Alpha is set to 0, and DOFade(...).From() then runs from the captured alpha down to that
        // 0. The result is a fade-out while the sprite shrinks to zero scale.
        if (rangePreview.transform.localScale.x != 0)
        {
            rangePreview.color = new Color(rangePreview.color.r, rangePreview.color.g, rangePreview.color.b, 0);
            rangePreview.transform.DOScale(0, moveDuration).SetEase(moveOutEase).SetUpdate(true);
            rangePreview.DOFade(startRangePreviewFade, fadeDuration).From().SetEase(fadeEase).SetUpdate(true).OnComplete(() =>
            {
                // Hides posParent only if nothing turned the preview back on while the tween ran.
                // EnableRangePreview sets useRangePreview to true and also kills this tween.
                if(!useRangePreview)
                {
                    posParent.SetActive(false);
                }
            });
        }
        if (minRangePreview.transform.localScale.x != 0)
        {
            minRangePreview.transform.DOScale(0, moveDuration).SetEase(moveOutEase).SetUpdate(true).OnComplete(() =>
            {
                if (!useRangePreview)
                {
                    minRangePreview.enabled = false;
                }
            });
        }
        // The grid sprite always fades out, and its completion also hides posParent. This hides
        // the overlay even when the range sprite had zero scale and ran no tween.
        girdPreview.color = new Color(girdPreview.color.r, girdPreview.color.g, girdPreview.color.b, 0);
        girdPreview.DOFade(startGirdPreviewFade, fadeDuration).From().SetEase(fadeEase).SetUpdate(true).OnComplete(() =>
        {
            if (!useRangePreview)
            {
                posParent.SetActive(false);
            }
        });
    }
}
