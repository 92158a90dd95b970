/*
 * Before the game continues, this component asks for Android write access to external storage,
 * showing localized alert dialogs on the way. Awake skips the whole flow and loads the next scene
 * in build order when the permission is already granted or a stored "never ask" flag equals 1.
 * Otherwise the first alert's OK button starts a system request. Granting it loads the next scene.
 * A plain denial shows a second alert and requests once more. A permanent denial, or a failed
 * second request, shows a final alert whose OK loads the next scene anyway. Each OK handler
 * unsubscribes itself before acting, so a later OK press does not repeat that step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PreloadPermission : MonoBehaviour
{
    /// <summary>
    /// Each of the five text properties switches on the device language in the same way: English,
    /// Russian and Spanish get their own string, both Chinese and ChineseSimplified map to ZH, and
    /// every other language, including ChineseTraditional, gets DEFAULT.
    /// </summary>
    public string MessageTitle
    {
        get
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English:
                    return PermissionTitleLocalized.EN;
                case SystemLanguage.Russian:
                    return PermissionTitleLocalized.RU;
                case SystemLanguage.Spanish:
                    return PermissionTitleLocalized.ES;
                case SystemLanguage.Chinese:
                    return PermissionTitleLocalized.ZH;
                case SystemLanguage.ChineseSimplified:
                    return PermissionTitleLocalized.ZH;
            }
            return PermissionTitleLocalized.DEFAULT;
        }
    }

    public string MessageText1
    {
        get
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English:
                    return PermissionText1Localized.EN;
                case SystemLanguage.Russian:
                    return PermissionText1Localized.RU;
                case SystemLanguage.Spanish:
                    return PermissionText1Localized.ES;
                case SystemLanguage.Chinese:
                    return PermissionText1Localized.ZH;
                case SystemLanguage.ChineseSimplified:
                    return PermissionText1Localized.ZH;
            }
            return PermissionText1Localized.DEFAULT;
        }
    }

    public string MessageText2
    {
        get
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English:
                    return PermissionText2Localized.EN;
                case SystemLanguage.Russian:
                    return PermissionText2Localized.RU;
                case SystemLanguage.Spanish:
                    return PermissionText2Localized.ES;
                case SystemLanguage.Chinese:
                    return PermissionText2Localized.ZH;
                case SystemLanguage.ChineseSimplified:
                    return PermissionText2Localized.ZH;
            }
            return PermissionText2Localized.DEFAULT;
        }
    }

    public string MessageText3
    {
        get
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English:
                    return PermissionText3Localized.EN;
                case SystemLanguage.Russian:
                    return PermissionText3Localized.RU;
                case SystemLanguage.Spanish:
                    return PermissionText3Localized.ES;
                case SystemLanguage.Chinese:
                    return PermissionText3Localized.ZH;
                case SystemLanguage.ChineseSimplified:
                    return PermissionText3Localized.ZH;
            }
            return PermissionText3Localized.DEFAULT;
        }
    }

    public string Ok
    {
        get
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English:
                    return OK_Localized.EN;
                case SystemLanguage.Russian:
                    return OK_Localized.RU;
                case SystemLanguage.Spanish:
                    return OK_Localized.ES;
                case SystemLanguage.Chinese:
                    return OK_Localized.ZH;
                case SystemLanguage.ChineseSimplified:
                    return OK_Localized.ZH;
            }
            return OK_Localized.DEFAULT;
        }
    }

    /// <summary>
    /// Nested holders of compile-time string constants, one per alert text. In each holder, DEFAULT
    /// has the same value as EN.
    /// </summary>
    class PermissionTitleLocalized
    {
        public const string EN = "Permission request";
        public const string RU = "Внимание!";
        public const string ES = "Solicitud de permiso";
        public const string ZH = "权限请求";
        public const string DEFAULT = "Permission request";
    }

    class PermissionText1Localized
    {
        public const string EN = "You are going to get a permission request to access device storage. This way will be able to save data locally.";
        public const string RU = "Дайте, пожалуйста, разрешение на доступ к внешней памяти, чтобы игра могла считывать данные из файла дополнений.";
        public const string ES = "Recibirá una solicitud de permiso para acceder al almacenamiento del dispositivo. De esta forma podrá guardar datos localmente.";
        public const string ZH = "您将获得访问设备存储的权限请求。 这样可以在本地保存数据。";
        public const string DEFAULT = "You are going to get a permission request to access device storage. This way will be able to save data locally.";
    }

    class PermissionText2Localized
    {
        public const string EN = "The game cannot store data to your device without access permission.";
        public const string RU = "Если вы не разрешите доступ к внешней памяти, на некоторых устройствах игра не сможет запуститься.";
        public const string ES = "Si no permite el acceso a la memoria externa, en algunos dispositivos el juego no podrá iniciarse.";
        public const string ZH = "如果您不允许访问外部存储器，某些设备上的游戏将无法启动。";
        public const string DEFAULT = "The game cannot store data to your device without access permission.";
    }

    class PermissionText3Localized
    {
        public const string EN = "The game cannot operate fully without access permission. You can allow access to the device storage in the application settings.";
        public const string RU = "Если возникнут проблемы с запуском игры, дайте пожалуйста доступ к внешней памяти в настройках приложения.";
        public const string ES = "El juego no puede operar completamente sin permiso de acceso. Puede permitir el acceso al almacenamiento del dispositivo en la configuración de la aplicación.";
        public const string ZH = "没有访问许可，游戏无法完全运行。 您可以允许在应用程序设置中访问设备存储";
        public const string DEFAULT = "The game cannot operate fully without access permission. You can allow access to the device storage in the application settings.";
    }

    class OK_Localized
    {
        public const string EN = "Ok";
        public const string RU = "Хорошо";
        public const string ES = "Okay";
        public const string ZH = "好";
        public const string DEFAULT = "Ok";
    }

    // Use this for initialization
    public void Awake()
    {
        // The PlayerPrefs key defaults to 0 when it is absent, so the dialog flow runs on a first
        // launch unless the permission is already held.
        if (!UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE) && PlayerPrefs.GetInt("NEVER_ASK_PERMISSIONS", 0) != 1)  // 1 is true
        {
            AndroidAlertMain.Instance.OkButtonPressed += OnTryToRequestPermision;
            AndroidAlertMain.Instance.ShowAlertOk(MessageTitle, MessageText1, Ok);
        }
        else
        {
            LoadNextScene();
        }
    }

    /// <summary>
    /// This relies on the scene after the active one in build settings being the next step. If the
    /// active scene is the last one, the index is out of range.
    /// </summary>
    void LoadNextScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    void OnTryToRequestPermision()
    {
        AndroidAlertMain.Instance.OkButtonPressed -= OnTryToRequestPermision;
        // The success callback loads the next scene directly. The failure callback receives
        // whether the user chose not to be asked again.
        UniAndroidPermission.RequestPremission(AndroidPermission.WRITE_EXTERNAL_STORAGE, LoadNextScene, OnDeniedExternalStoragePermission);
    }

    void OnDeniedExternalStoragePermission(bool neverAskThisPermissionAgain)
    {
        // If the user chose not to be asked again, the second alert is skipped because the system
        // would not show another prompt.
        if (neverAskThisPermissionAgain)
        {
            OnNeverAskPermissionAgain(true);
        }
        else
        {
            AndroidAlertMain.Instance.OkButtonPressed += OnTryToRequestPermisionSecondTime;
            AndroidAlertMain.Instance.ShowAlertOk(MessageTitle, MessageText2, Ok);
        }
    }

    void OnTryToRequestPermisionSecondTime()
    {
        AndroidAlertMain.Instance.OkButtonPressed -= OnTryToRequestPermisionSecondTime;
        // Here the denial callback is OnNeverAskPermissionAgain itself. Its bool decides only
        // whether the flag is stored, and the final alert follows in either case.
        UniAndroidPermission.RequestPremission(AndroidPermission.WRITE_EXTERNAL_STORAGE, LoadNextScene, OnNeverAskPermissionAgain);
    }

    /// <summary>
    /// When the bool is true, the flag is saved so that later launches skip straight to
    /// LoadNextScene in Awake. When it is false, only the final explanatory alert is shown.
    /// </summary>
    void OnNeverAskPermissionAgain(bool always)
    {
        if (always)
        {
            PlayerPrefs.SetInt("NEVER_ASK_PERMISSIONS", 1);  // 1 is true
            PlayerPrefs.Save();
        }
        // Pressing OK on the final alert continues to the next scene, whatever the permission
        // state.
        AndroidAlertMain.Instance.OkButtonPressed += LoadNextScene;
        AndroidAlertMain.Instance.ShowAlertOk(MessageTitle, MessageText3, Ok);
    }
}
