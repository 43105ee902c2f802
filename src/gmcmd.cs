/*
 * GM command panel. init_ui locates the root tagged gm_cmd, parents it under this object, wires
 * the open, close and send buttons, hides the argument boxes and starts closed. set_cmd must
 * follow init_ui, since it returns while the grid is unset. set_cmd fills the grid with one button
 * per command of the chosen state's list, and each button passes its index to onclick_sel_cmd,
 * which records _cur_cmd and shows that command's argument boxes. onclick_send_cmd reads those
 * boxes and invokes the command's func. _state and _cur_cmd together index the list from
 * PacketSend, so they must change together.
 */
using UnityEngine;
using System.Collections.Generic;

public class gmcmd : Singleton<gmcmd> {
    public enum state
    {
        lobby,
        poker7,
    }
    state _state = state.lobby;

    const int max_args = 3;
    public GameObject _root;

    GameObject _body;
    GameObject _scview;
    GameObject _grid;
    /// <summary>
    /// One slot per argument box named arg1 to arg3; a slot stays null if its box isn't found.
    /// </summary>
    GameObject[] _go_args= new GameObject[max_args];
    GameObject _item_templ;

    UILabel _lb_cmd;
    UILabel _lb_desc;

    /// <summary>
    /// -1 means no command is selected; otherwise this is an index into the current state's list.
    /// </summary>
    int _cur_cmd = -1;

	/// <summary>
	/// Drops the selection without touching the labels or inputs.
	/// </summary>
	public void release() {
		_cur_cmd = -1;
	}

    public void init_ui() {
        _root = GameObject.FindWithTag("gm_cmd");

        if (_root == null) {
            LOG.dev("Can't find panel_gm");
            return;
        }

        extend_func.set_parent(_root, gameObject, false);

        _body = extend_func.Find(_root, "body");
        if (_body == null)
            return;

        GameObject go;

        //open 버튼
        go = extend_func.Find(_root, "btn_open");
        util_help.ConnEventOnClick(go, this, "onclick_open");

        // 닫기 버튼.
        go = extend_func.Find(_body, "btn_close");
        util_help.ConnEventOnClick(go, this, "onclick_close");

        // 입력된 명령을 전송하는 버튼.
        go = extend_func.Find(_body, "btn_send");
        util_help.ConnEventOnClick(go, this, "onclick_send_cmd");

        // 명령 템플릿
        _item_templ = Resources.Load("UI_Common/item_gm_cmd") as GameObject;
        _scview = extend_func.Find(_body, "Scroll View");
        _grid = extend_func.Find(_scview, "Grid");

        string name;

        // 인자 입력창
        for (int i = 0; i < max_args; ++i) {
            name = string.Format("arg{0}", i+1);
            _go_args[i] = extend_func.Find(_body, name);

            if (_go_args[i] != null) {
                _go_args[i].SetActive(false);
            }
        }

        _lb_cmd = extend_func.FindComponent<UILabel>(_body, "lb_cmd");
        _lb_desc = extend_func.FindComponent<UILabel>(_body, "lb_desc");

        onclick_close();
    }

    /// <summary>
    /// Returns PacketSend's list for the state, or null for a state with no case.
    /// </summary>
    List<gm_cmd> get_list(state s_) {
        List<gm_cmd> list = null;
        switch(s_) {
        case state.lobby:
            list = Singleton<PacketSend>.Inst.ListCmdLobby;
            break;
        case state.poker7:
            list = Singleton<PacketSend>.Inst.ListCmdP7;
            break;
        }
        return list;
    }

    public void set_cmd(state s_) {
        if (_grid == null) {
            return;
        }

        // clear runs before _state changes because it indexes _cur_cmd into the list of the
        // previously selected state.
        clear();
        _state = s_;

        List<gm_cmd> cmdlist = get_list(s_);

        NGUITools.DestroyChildren(_grid.transform);

        int count = cmdlist.Count;
        for (int i = 0; i < count; ++i) {
            GameObject go = NGUITools.AddChild(_grid, _item_templ);
            UILabel lb = go.GetComponentInChildren<UILabel>();
            lb.text = cmdlist[i].name;
            // Each item carries its own index, so the item order must match the list order.
            util_help.ConnEventOnClickArg_int0(go, this, "onclick_sel_cmd", i);
        }

        _grid.GetComponent<UIGrid>().Reposition();
    }

    void onclick_open() {
        _body.SetActive(true);
    }

    void onclick_close() {
        _body.SetActive(false);
        clear();
    }

    void onclick_sel_cmd(int idx) {
        List<gm_cmd> cmdlist = get_list(_state);

        if (idx < 0 || cmdlist.Count <= idx) {
            return;
        }

        _cur_cmd = idx;

        show_input(cmdlist[idx].arg_cnt);

        _lb_cmd.text = cmdlist[idx].name;
        _lb_desc.text = cmdlist[idx].desc;

        // Only the first argument box receives the initial value, whatever arg_cnt is.
        if (cmdlist[idx].init_val != null) {
            UILabel lb = _go_args[0].GetComponentInChildren<UILabel>();
            UIInput inp = _go_args[0].GetComponentInChildren<UIInput>();

            lb.text = cmdlist[idx].init_val.ToString();
            inp.value = cmdlist[idx].init_val.ToString();
        }
    }

    /// <summary>
    /// Shows the first arg_cnt boxes and hides the rest. For example, 2 shows arg1 and arg2 and
    /// hides arg3, and any count above 3 shows all three.
    /// </summary>
    void show_input(int arg_cnt_) {
        for (int i = 0; i < max_args; ++i) {

            if (_go_args[i] == null) {
                continue;
            }

            if (i < arg_cnt_) {
                _go_args[i].SetActive(true);
            }
            else {
                _go_args[i].SetActive(false);
            }
        }
    }

    void onclick_send_cmd() {
        List<gm_cmd> cmdlist = get_list(_state);

        if (_cur_cmd < 0 || cmdlist.Count <= _cur_cmd) {
            LOG.dev("선택된 GM명령 인덱스가 유효하지 않습니다. : " + _cur_cmd);
            return;
        }

        gm_cmd cmd = cmdlist[_cur_cmd];

        // Arguments are sent as the input boxes' text; if reading a box throws, its slot stays null.
        object[] args = new object[cmd.arg_cnt];

        for (int i = 0; i < cmd.arg_cnt; ++i) {
            try {
                args[i] = _go_args[i].GetComponentInChildren<UIInput>().value;
            }
            catch (System.Exception ex) {
                 LOG.dev(ex.ToString());
            }
        }
        cmd.func(args);
        // Closing afterwards resets the inputs and the selection for the next command.
        onclick_close();
    }

    //닫으면서 입력한 값 초기화
    void clear() {
        List<gm_cmd> cmdlist = get_list(_state);

        _lb_desc.text = "GM 명령 선택";
        _lb_cmd.text = string.Empty;

        // Resets the labels to Arg1, Arg2 and so on, and empties the inputs, only for the boxes
        // the selected command used.
        if (_cur_cmd >= 0) {
            gm_cmd cmd = cmdlist[_cur_cmd];

            for (int i = 0; i < cmd.arg_cnt; ++i) {
                string s = string.Format("Arg{0}", i + 1);
                UILabel lb = _go_args[i].GetComponentInChildren<UILabel>();
                UIInput inp = _go_args[i].GetComponentInChildren<UIInput>();
                lb.text = s;
                inp.value = string.Empty;
            }
            _cur_cmd = -1;
        }
        show_input(0);
    }
}
