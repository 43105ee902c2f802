/*
 * Drives the login screen. init_ui finds the provider and IP panels by name and wires their
 * buttons, and LoadIp restores the saved server address. Pressing a provider button disables all
 * three buttons. Facebook and Google then sign in through their SDK first, and all three end in
 * tryConnect, which records the login type and connects to either the stored switch address or the
 * chosen IP. send_login later sends the packet for the recorded type, and sign-in failures
 * re-enable the buttons. Addresses and the guest ID persist as text files under
 * Application.persistentDataPath.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Facebook.Unity;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Address and port pair that is written to and read from switch.info.
/// </summary>
[System.Serializable]
public class switch_info
{
	public string _ip;
	public ushort _port;
}

public class proc_login : Singleton<proc_login>
{
	public enum LoginType
	{
		none = -1,
		Facebook = 0,
		Google,
		Guest,
		max,
	};

	public enum PanelType
	{
		Provider=0,
		Ip,
		
		Max,
	};
	GameObject _root;
	/// <summary>
	/// One panel per PanelType; change_panel leaves at most one of them active.
	/// </summary>
	GameObject[] pnl_ = new GameObject[(int)PanelType.Max];
	/// <summary>
	/// init_ui fills this in provider_list order, and enable_button treats all three entries alike,
	/// together with the matching colliders.
	/// </summary>
	UIButton[] _btn_provider = new UIButton[(int)LoginType.max];//social network login button(3)
	BoxCollider []_coll_provider = new BoxCollider[(int)LoginType.max];
	string ip_ = "192.168.0.50";
	/// <summary>
	/// tryConnect sets this before connecting, and send_login and sign_out read it. It stays none
	/// until a provider reaches tryConnect.
	/// </summary>
	LoginType loginType = LoginType.none;
	ushort _port = 10041;
	public LoginType LastLoginType{ get{ return loginType; } }
	public GameObject btn_ip;
	/// <summary>
	/// Holds whichever string reached on_loggedin_google: a server auth code, or an access token
	/// from google_access_token.
	/// </summary>
	string _access_token_or_authcode_google;
	string gid_;
	/// <summary>
	/// Each row is a display name in column 0 and an address in column 1. Row 0 backs the editable
	/// custom entry, and its address is the default input value.
	/// </summary>
	string[,] str_ip_list = new string[,] {{"개발", "10.0.0.116"} , { "개발2", "10.0.0.118" } };

	string _str_ip_custom;
	/// <summary>
	/// Number of str_ip_list rows that the list UI and the name lookup walk.
	/// </summary>
	const int max_developer = 2;
	UILabel _label_cursel;//current select ip name
	UIInput _input_ip;// ip input



	void OpenIpPannel()
	{
		change_panel(PanelType.Ip);
	}

	/// <summary>
	/// Stores the chosen address in ip.txt; LoadIp reads it back on the next init_ui.
	/// </summary>
	void SaveIp()
	{
		string path = Application.persistentDataPath + "/ip.txt";
		File.WriteAllText(path, ip_);
		LOG.dev("IP Save : " + path, "INFO");
	}

	/// <summary>
	/// If no object named btnip is found, creates an IP button on the provider panel from the
	/// UI_Common/Button prefab. It then restores ip_ and the custom address from disk. The files
	/// are read before init_iplist because that method uses _str_ip_custom.
	/// </summary>
	void LoadIp()
	{
		GameObject btn_ip = extend_func.Find(_root, "btnip", true);
		if (btn_ip == null)
		{
			btn_ip = (GameObject)Instantiate(Resources.Load("UI_Common/Button"));
			btn_ip.transform.SetParent(pnl_[(int)PanelType.Provider].transform);
			btn_ip.name = "btnip";
			btn_ip.transform.localPosition = new Vector3(120f, 550f, 0);
			btn_ip.transform.localScale = Vector3.one;
			UILabel label_ = btn_ip.GetComponentInChildren<UILabel>();
			label_.text = "IP";
			EventDelegate delegate_ = new EventDelegate(this, "OpenIpPannel");
			EventDelegate.Add(btn_ip.GetComponent<UIButton>().onClick, delegate_);
		}

		
		string path = Application.persistentDataPath + "/ip.txt";
		if (File.Exists(path))
		{
			ip_ = File.ReadAllText(path);
		}
		path = Application.persistentDataPath + "/ip_custom.txt";
		if (File.Exists(path))
		{
			_str_ip_custom = File.ReadAllText(path);
		}
		init_iplist();
		update_cur_server_name();
	}

	/// <summary>
	/// Fills the IP panel's grid. The existing custom item gets row 0's name, and its input gets
	/// the saved custom address or, if there is none, row 0's address. Each row from 1 up to
	/// max_developer-1 gets a new item from the item_ip prefab. Each item's click calls
	/// onclick_sel_ip with its row index.
	/// </summary>
	void init_iplist()
	{
		if( pnl_[(int)PanelType.Ip]==null)
			return;

		GameObject sv_iplist = extend_func.Find(pnl_[(int)PanelType.Ip], "sv_iplist", true);
		GameObject grid = extend_func.Find(sv_iplist, "Grid", true);
		UIGrid uigrid = grid.GetComponent<UIGrid>();
		GameObject item_ip = (GameObject)Resources.Load("UI_Common/item_ip");

		GameObject item_custom = extend_func.Find(grid, "item_ip_custom", true);
		extend_func.Find(item_custom, "name", true).GetComponent<UILabel>().text = str_ip_list[0, 0];

		if (string.IsNullOrEmpty(_str_ip_custom))
			_input_ip.value = str_ip_list[0, 1];
		else
			_input_ip.value = _str_ip_custom;
		util_help.ConnEventOnClickArg_int0(item_custom, this, "onclick_sel_ip", 0);


		for (int i=1; i < max_developer; i++)
		{
			item_custom = NGUITools.AddChild(grid, item_ip);
			extend_func.Find(item_custom, "name", true).GetComponent<UILabel>().text = str_ip_list[i, 0];
			extend_func.Find(item_custom, "ip", true).GetComponent<UILabel>().text = str_ip_list[i, 1];
			util_help.ConnEventOnClickArg_int0(item_custom, this, "onclick_sel_ip", i);
		}
		// Lays out the added children, then refreshes the scroll view's panel so they are drawn.
		uigrid.Reposition();

		sv_iplist.GetComponent<UIPanel>().Refresh();
	}

	/// <summary>
	/// Index 0 takes the typed address and shows row 0's name, but it is not saved to ip.txt.
	/// Example: choosing row 1 sets ip_ to that row's address, saves it and shows its name. In both
	/// cases the provider panel is shown again.
	/// </summary>
	void onclick_sel_ip(int idx)
	{
		if (idx == 0)
		{
			ip_ = _input_ip.value;
			_label_cursel.text = str_ip_list[idx, 0];
		}
		else
		{
			ip_ = str_ip_list[idx, 1];
			SaveIp();
			update_cur_server_name();
		}
		change_panel(PanelType.Provider);
	}

	/// <summary>
	/// Shows the name of the first row whose address equals ip_; if no row matches, the label keeps
	/// its current text.
	/// </summary>
	void update_cur_server_name()
	{
		for (int i = 0; i < max_developer; i++)
		{
			if (str_ip_list[i, 1] == ip_)
			{
				_label_cursel.text = str_ip_list[i, 0];
				break;
			}
		}
	}

	/// <summary>
	/// Saves the typed address to ip_custom.txt on submit; ip_ changes only when row 0 is clicked
	/// afterwards.
	/// </summary>
	void onsubmit_input_ip()
	{
		_str_ip_custom = _input_ip.value;
		string path = Application.persistentDataPath + "/ip_custom.txt";
		File.WriteAllText(path, _str_ip_custom);
	}


	public void change_panel(PanelType type)
	{
		for (int i = 0; i < pnl_.Length; ++i)
			NGUITools.SetActive(pnl_[i], false);

		NGUITools.SetActive(pnl_[(int)type], true);
	}

	public void send_version()
	{
		Singleton<PacketSend>.Inst.version();
	}

	/// <summary>
	/// Sends the login packet for the type chosen in tryConnect; while the type is none, nothing is
	/// sent.
	/// </summary>
	public void send_login()
	{
		switch (loginType)
		{
			case LoginType.Facebook:
				facebook_login();
				break;
			case LoginType.Google:
				google_login();
				break;
			case LoginType.Guest:
				guest_login();
				break;
		}

	}

	/// <summary>
	/// The buttons are disabled first so no other provider can start while sign-in runs. If already
	/// logged in, the connection starts at once; otherwise the SDK is initialized and
	/// onFacebookinit continues.
	/// </summary>
	void btnFacebookClicked()
	{	
		enable_button(false);
		if (FB.IsLoggedIn)
		{
			tryConnect(LoginType.Facebook);
		}
		else
        {
			FB.Init(this.onFacebookinit, this.onFacebookHideUnity, null);
		}
	}

	/// <summary>
	/// Called after FB.Init. If not logged in, asks for public_profile read permission and lets
	/// onFacebookLoginCallback handle the result.
	/// </summary>
	void onFacebookinit()
	{
		if(!FB.IsLoggedIn)
			FB.LogInWithReadPermissions(new List<string>() { "public_profile" }, this.onFacebookLoginCallback);
		else
		{
			LOG.dev("login success", "INFO");
            Singleton<msg_box>.Inst.close();
            tryConnect(LoginType.Facebook);
		}
	}

	/// <summary>
	/// Success requires both empty error text and no cancel; otherwise the buttons are enabled
	/// again for another try.
	/// </summary>
	void onFacebookLoginCallback(IResult result)
	{
        Singleton<msg_box>.Inst.close();
		if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
		{
			tryConnect(LoginType.Facebook);
		}
		else
        {
			enable_button(true);
			LOG.dev("Facebook login fail : " + result.Error, "ERROR");
		}

	}

	void onFacebookHideUnity(bool isUnityShown)
    {
		LOG.dev("hide unity called : isUnityShown : "+ isUnityShown, "INFO");
	}

	/// <summary>
	/// Uses the current Facebook access token string, which exists only after a successful sign-in.
	/// </summary>
	void facebook_login()
	{
		string push_token = Singleton<push_alert_mgr>.Inst.GetPushToken();
		Singleton<PacketSend>.Inst.login_by_facebook(AccessToken.CurrentAccessToken.TokenString, push_token);
	}

	/// <summary>
	/// Configures Play Games with the profile scope, activates it and authenticates with the silent
	/// flag off. The result goes to onGoogleLogin.
	/// </summary>
	void btnGoogleClicked()
	{
		enable_button(false);
		PlayGamesClientConfiguration.Builder cfgBuilder = new PlayGamesClientConfiguration.Builder();
		cfgBuilder.AddOauthScope("https://www.googleapis.com/auth/userinfo.profile");
		cfgBuilder.WithPermissionRationale("GET_ACCOUNTS");
		PlayGamesClientConfiguration config = cfgBuilder.Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
		PlayGamesPlatform.DebugLogEnabled = true;

		PlayGamesPlatform.Instance.Authenticate((bool result) =>
		{
			onGoogleLogin(result);
		}, false);
	}

	/// <summary>
	/// When authentication succeeds, requests a server auth code, which is delivered to
	/// on_loggedin_google.
	/// </summary>
	void onGoogleLogin(bool result)
	{
		if (result)
		{
			if (PlayGamesPlatform.Instance.IsAuthenticated())
			{
				PlayGamesPlatform.Instance.GetServerAuthCode(on_loggedin_google);
			}
		}
		else
		{
			enable_button(true);
			LOG.dev("fail to google login", "ERROR");
		}
	}

	/// <summary>
	/// Polls once a second through Invoke until Play Games returns a token, then passes it on as a
	/// success.
	/// </summary>
	public void google_access_token()
	{
		var token = PlayGamesPlatform.Instance.GetAccessToken();
		if (token == null)
		{
			LOG.dev("*** Access token null", "INFO");
			Invoke("google_access_token", 1);
		}
		else
		{
			on_loggedin_google(CommonStatusCodes.Success, token);
		}
	}

	/// <summary>
	/// Success and SuccessCached both count. The string is kept for google_login, and any other
	/// status re-enables the buttons.
	/// </summary>
	void on_loggedin_google(CommonStatusCodes status_, string auth_code_)
	{
		if (status_ == CommonStatusCodes.Success || status_ == CommonStatusCodes.SuccessCached)
		{
			_access_token_or_authcode_google = auth_code_;
			LOG.dev("*** Access token received", "INFO");
            Singleton<msg_box>.Inst.close();
            tryConnect(LoginType.Google);
		}
		else
		{
			enable_button(true);
			LOG.dev(status_.ToString(), "ERROR");
		}
	}

	/// <summary>
	/// Sends only when a non-empty code or token is stored; otherwise it logs and sends nothing.
	/// </summary>
	void google_login()
	{
		string push_token = Singleton<push_alert_mgr>.Inst.GetPushToken();
		if (_access_token_or_authcode_google != null && _access_token_or_authcode_google != string.Empty)
		{
			Singleton<PacketSend>.Inst.login_by_google(_access_token_or_authcode_google, push_token);
		}
		else
			LOG.dev("token is null", "ERROR");
	}

	void btnGuestClicked()
	{
		enable_button(false);
		tryConnect(LoginType.Guest);
	}

	/// <summary>
	/// With no saved guest ID, the server is asked to create one, and set_guest_id then stores it
	/// and logs in. Otherwise the saved ID is used directly.
	/// </summary>
	void guest_login()
	{
		ReadGuestID();
		if (string.IsNullOrEmpty(gid_))
		{
			Singleton<PacketSend>.Inst.create_guest_id();
		}
		else
		{
			string push_token = Singleton<push_alert_mgr>.Inst.GetPushToken();
			Singleton<PacketSend>.Inst.login_by_guest(gid_, push_token);
		}
	}

	/// <summary>
	/// When info_network holds saved connection info, reconnects to that address with the relogin
	/// completion handler.
	/// </summary>
	public void check_relogin()
	{
		if (Singleton<info_network>.Inst.check_info())
		{
			string ip_ = Singleton<info_network>.Inst.str_ip;
			ushort port_ = (ushort)Singleton<info_network>.Inst._port;
			Singleton<Network>.Inst.connectCompleted += Singleton<Network>.Inst.connect_complete_to_proxy_server_relogin;
			Singleton<Network>.Inst.ConnectToServerAsync(ip_, port_);
		}
	}

	/// <summary>
	/// Types outside Facebook through Guest are ignored. Without a valid switch.info file, the
	/// switch-server handler is added and the chosen IP is used. With one, the load-balance handler
	/// is added and the stored address, copied into ip_ and _port by check_server_switch, is used.
	/// The handler is added before ConnectToServerAsync so it is in place when the connection
	/// completes.
	/// </summary>
	public void tryConnect(LoginType type){
		if (type < LoginType.Facebook || type >= LoginType.max)
		{
			return;
        }
        if (!check_server_switch())
        {
            Debug.Log("no switch info.");
            Singleton<Network>.Inst.connectCompleted += Singleton<Network>.Inst.connect_complete_to_switch_server;
        }
        else
        {
            Singleton<Network>.Inst.connectCompleted += Singleton<Network>.Inst.connect_complete_to_loadbalance_server;
        }
        loginType = type;
        Singleton<Network>.Inst.ConnectToServerAsync(ip_, _port);

    }

	public void sign_out()
	{
		if (loginType == LoginType.Google)
			PlayGamesPlatform.Instance.SignOut();
		else if (loginType == LoginType.Facebook)
			FB.LogOut();
	}

	/// <summary>
	/// Expects the address on the first line and a port that parses as ushort on the second. For
	/// example, a second line of 7000 sets _port to 7000. A missing file, fewer than two lines or a
	/// bad port returns false and leaves ip_ and _port unchanged.
	/// </summary>
	bool check_server_switch()
	{
		string path = Application.persistentDataPath + "/switch.info";
        if (!File.Exists(path))
        {
            return false;
        }
        string[] lines = File.ReadAllLines(path);
        ushort port;
        if (lines.Length < 2 || !ushort.TryParse(lines[1], out port))
            return false;
        switch_info info = new switch_info();
        info._ip = lines[0];
        info._port = port;
        ip_ = info._ip;
        _port = info._port;
        return true;
	}

	/// <summary>
	/// Writes the same two-line format that check_server_switch reads.
	/// </summary>
	public void write_server_switch(string ip_, ushort port_)
	{
		string path = Application.persistentDataPath + "/switch.info";
		switch_info info = new switch_info();
		info._ip = ip_;
		info._port = port_;
		File.WriteAllText(path, info._ip + "\n" + info._port);
	}

	void ReadGuestID()
	{
		string path = Application.persistentDataPath + "/gid.txt";
		if (File.Exists(path))
		{
			gid_ = File.ReadAllText(path);
		}
	}

	void WriteGuestID()
	{
		string path = Application.persistentDataPath + "/gid.txt";
		File.WriteAllText(path, gid_);
	}

	/// <summary>
	/// Saves the ID the server issued to gid.txt, then logs in with it at once.
	/// </summary>
	public void set_guest_id(string gid)
	{
		gid_ = gid;
		WriteGuestID();

		string push_token = Singleton<push_alert_mgr>.Inst.GetPushToken();
		Singleton<PacketSend>.Inst.login_by_guest(gid_, push_token);
	}

	/// <summary>
	/// Finds the root and panels by name, wires the provider buttons and fills both per-type
	/// arrays, then shows the provider panel. After that it hooks the custom IP input and runs
	/// LoadIp. LoadIp needs _label_cursel and _input_ip, so both are set before it is called.
	/// </summary>
	public void init_ui()
	{
		_root = GameObject.Find("root");
		GameObject ui_root = extend_func.Find(_root, "UI Root", true);
		// Moves the message box under this scene's UI Root.
		extend_func.set_parent(Singleton<msg_box>.Inst.gameObject, ui_root, false);


		pnl_[(int)PanelType.Provider] = extend_func.Find(_root, "provider", true);
		pnl_[(int)PanelType.Ip] = extend_func.Find(_root, "LoginIP", true);

		GameObject go;

		go = extend_func.Find(pnl_[(int)PanelType.Provider], "btn_google", true);
		util_help.ConnEventOnClick(go, this, "btnGoogleClicked");

		go = extend_func.Find(pnl_[(int)PanelType.Provider], "btn_facebook", true);
		util_help.ConnEventOnClick(go, this, "btnFacebookClicked");

		go = extend_func.Find(pnl_[(int)PanelType.Provider], "btn_guest", true);
		util_help.ConnEventOnClick(go, this, "btnGuestClicked");


		string[,] provider_list = { { "btn_google", "btnGoogleClicked" }, { "btn_facebook", "btnFacebookClicked" }, { "btn_guest", "btnGuestClicked" } };


		for (int i = 0; i < (int)LoginType.max; ++i)//button init
		{
			go = extend_func.Find(pnl_[(int)PanelType.Provider], provider_list[i, 0], true);
			util_help.ConnEventOnClick(go, this, provider_list[i, 1]);
			_btn_provider[i] = go.GetComponent<UIButton>();
			_coll_provider[i] = go.GetComponent<BoxCollider>();

		}

		change_panel(PanelType.Provider);

		_label_cursel = extend_func.Find(_root, "Label_cursel", true).GetComponent<UILabel>();
		if (pnl_[(int)PanelType.Ip] != null)
		{
			GameObject custom = extend_func.Find(_root, "item_ip_custom", true);
			if (custom != null)
			{
				GameObject go_ip_input = extend_func.Find(custom, "input_ip", true);
				util_help.ConnEventInputOnSubmit(go_ip_input, this, "onsubmit_input_ip");
				_input_ip = go_ip_input.GetComponent<UIInput>();
			}
		}
		
		LoadIp();
		
		if (_root == null)
			return;
		
		if (pnl_[(int)PanelType.Provider] != null)
		{
			GameObject btn = extend_func.Find(_root, "btn_google", true);
			if (btn != null)
			{
				util_help.ConnEventOnClick(btn, this, "btnGoogleClicked");
			}

			btn = extend_func.Find(_root, "btn_facebook", true);
			if (btn != null)
			{
				util_help.ConnEventOnClick(btn, this, "btnFacebookClicked");
			}

			btn = extend_func.Find(_root, "btn_guest", true);
			if (btn != null)
			{
				util_help.ConnEventOnClick(btn, this, "btnGuestClicked");
			}

			btn = extend_func.Find(_root, "btn_signout", true);
			if (btn != null)
			{
				util_help.ConnEventOnClick(btn, this, "onclick_signout");
			}
		}

		enable_button(true);
		GameObject go_btn_buy =  extend_func.Find(_root, "btn_buy", true);
		util_help.ConnEventOnClick(go_btn_buy, this, "onclick_buy");

	}

	/// <summary>
	/// Sets both the visual state and the collider of each provider button, so disabled buttons
	/// also stop receiving clicks.
	/// </summary>
	public void enable_button(bool enable_)
	{
		for (int i=0; i< (int)LoginType.max; ++i)
		{
			if (enable_)
				_btn_provider[i].state = UIButtonColor.State.Normal;
			else
				_btn_provider[i].state = UIButtonColor.State.Disabled;
			_coll_provider[i].enabled = enable_;
		}
	}

	void onclick_buy()
	{
		Singleton<purchase_mgr>.Inst.BuyItem("jam_001");
	}

	void onclick_signout()
	{
		sign_out();
	}
}
