using System;
using UnityEngine;

/// <summary>
/// Base class for every mod. ModManager calls SetActive once per launch for enabled mods, and then
/// calls Update every frame.
/// </summary>
public abstract class ModBase
{
    /// <summary>
    /// Only ever set to true here, so once active an instance stays active.
    /// </summary>
    private bool modActived;
    private Action setActiveCallback;
    private Action updateCallback;
    /// <summary>
    /// 获得Mod ID名称，每个ModID都应该各不相同，可用一条语句设置。
    /// <para>return "HelloWorldDebuger";</para>
    /// </summary>
    /// <returns>名称字符串</returns>
    public abstract string GetModNameID();
    /// <summary>
    /// 获得Mod展示名称。这个返回的名称最后会展示到模组界面中，多语言请自行实现。
    /// <code>
    /// if(currentLanguage =="ChineseS")
    /// {
    ///     return "Debuger";
    /// }
    /// return "HelloWorldDebuger";
    /// </code>
    /// </summary>
    /// <param name="currentLanguage">当前的语言（获得方式仅供参考）<code>LocalizationManager.CurrentLanguage</code></param>
    /// <returns>展示名称</returns>
    public abstract string GetModNameText(string currentLanguage);
    /// <summary>
    /// 获得Mod展示描述文本。这个返回的描述文本最后会展示到模组界面中，多语言请自行实现。
    /// <code>
    /// if(currentLanguage =="ChineseS")
    /// {
    ///     return "一个miao的例子";
    /// }
    /// return "This is an example mod";
    /// </code>
    /// </summary>
    /// <param name="currentLanguage">当前的语言（获得方式仅供参考）<code>LocalizationManager.CurrentLanguage</code></param>
    /// <returns>展示名称</returns>
    public abstract string GetModDescText(string currentLanguage);
    /// <summary>
    /// 返回mod的作者的介绍文本，可以自定义，进入mod界面后会显示在右下角
    /// <code>return "By &lt;YourName&gt;";</code>
    /// </summary>
    /// <returns></returns>
    public abstract string GetModAuthorText();
    /// <summary>
    /// 返回mod的版本信息文本，进入mod界面后会显示在右下角
    /// </summary>
    /// <returns>版本号字符串 Ver1.0.0 </returns>
    public abstract string GetModVersionText();
    /// <summary>
    /// 返回mod的图标，进入mod界面后会显示在左上角<code>底层图标</code>
    /// </summary>
    /// <returns>图标图片</returns>
    public abstract Sprite GetModIcon();

    public bool IsModActived => modActived;

    /// <summary>
    /// The callbacks run before the OnSetActive and OnUpdate overrides.
    /// </summary>
    public Action SetActiveCallback { get => setActiveCallback; set => setActiveCallback = value; }
    public Action UpdateCallback { get => updateCallback; set => updateCallback = value; }

    /// <summary>
    /// 在打开mod时会调用此处，用来初始化数值
    /// </summary>
    protected virtual void OnSetActive()
    {

    }
    /// <summary>
    /// 虚 mod 生效期间每帧调用的函数
    /// </summary>
    protected virtual void OnUpdate()
    {

    }
    /// <summary>
    /// 调用激活Mod的方法
    /// </summary>
    public void SetActive()
    {
        // The flag is set before the callback and override run, so IsModActived already reads true
        // inside them.
        modActived = true;
        SetActiveCallback?.Invoke();
        OnSetActive();
    }
    /// <summary>
    /// 框架调用的更新函数
    /// </summary>
    public void Update()
    {
        // The callback runs first, then the subclass override.
        UpdateCallback?.Invoke();
        OnUpdate();
    }
}
