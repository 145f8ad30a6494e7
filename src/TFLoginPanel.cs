/*
 * Login panel whose name and password fields are prefilled from PlayerPrefs. If both fields are
 * filled, it copies them into TFWelcomePanel's static fields, starts an account login and hides
 * itself. An empty field shows a one-button tip instead. Register opens the register panel, and
 * forget-password opens a web page.
 */
using UnityEngine;

public class TFLoginPanel : MonoBehaviour {

	public  static TFLoginPanel instance;
    public UIInput InputName;
    public UIInput InputPassword;
    


    void Start()
    {
        // This is a static handle to the panel for other code.
        instance = this;
        //给账号和密码输入栏赋上保存的相关信息
        InputName.value = PlayerPrefs.GetString("username");
        InputPassword.value = PlayerPrefs.GetString("password");
    }

    public void ClickLoigin()
    {
		PlayerPrefs.SetString("username",TFWelcomePanel.username);//给guid存名字

        // Login is refused if either field is empty, and the panel stays open.
        if (InputName.value == string.Empty||InputPassword.value == string.Empty)
        {
            string errorstr = "用户名和密码不能为空，请重新输入!";
            TFTipPanelManager.GetInstance().OpenTipPanel(TFTipPanelManager.TipType.OneButton, string.Empty, errorstr, null);
        }
        else
        {
            //赋上账户密码
			TFWelcomePanel.username = InputName.value;
			TFWelcomePanel.password = InputPassword.value;
			// useLoginId is set to 1 before UseAccountLogin is called.
			TFWelcomePanel.instance.useLoginId = 1;
			TFWelcomePanel.instance.UseAccountLogin();
            //关闭当前面板
            gameObject.SetActive(false);
        }
        
    }
    public void ClickRegister()
    {
		TFWelcomePanel.instance.OpenRegisterPanel();	
		// The register panel is opened before this panel is destroyed.
		Destroy(gameObject);
    }
    public void ClickForgetPassword()
    {
        FindPassword();
    }
    public void ClickCloseCurrentPanel()
    {
        Destroy(gameObject);
    }
    public static void FindPassword() 
    {
        // Application.OpenURL hands a fixed address to the system browser.
        Application.OpenURL("http://www.baidu.com/");
        Debug.Log("忘记密码");
    }
}
