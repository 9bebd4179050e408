/*
 * Runs the map screen. Awake publishes the component as the static Instance, and Init passes
 * initialisation on to the view and UI controllers. Once loading is removed, OnLoadingRemoved
 * enters the map module, starts both controllers' entrance coroutines and may offer a rating
 * popup.
 */
using DG.Tweening;
using UnityEngine;

public class MapPageManager : GamePageManager
{
    public static MapPageManager Instance;

    [Space]
    public MapPageViewController viewController;

    public MapUIController uiController;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        viewController.Init();
        uiController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        // While ShowAD is false, the flag is set and the module is entered with false. Every later
        // entry passes true unless ads were removed by purchase.
        if (!DataManger.instance.ShowAD)
        {
            DataManger.instance.ShowAD = true;
            ModuleManager.Instance.EnterModule("comb1.0_map", false);
        }
        else
        {
            ModuleManager.Instance.EnterModule("comb1.0_map", !PluginManager.Instance.IsAdRemovedByIAP);
        }

        viewController.StartCoroutine(viewController.ShowAnim());
        uiController.StartCoroutine(uiController.ShowUI());
        int lv = UnlockManager.instance.GetLvCompleteCount();
        // The rating popup appears when the completed count is a positive multiple of three (3, 6,
        // 9…) and rating has not been used yet. A count of 0 is excluded by lv > 0.
        if (lv > 0 && lv % 3 == 0 && !UnlockManager.instance.GetRateused())
        {
            BasePopUp.Show<RateUsPopUp2>("RateUsPopUp2", null);
        }
    }
}
