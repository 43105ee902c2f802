/*
 * Shows one modal message box at a time, built from the msg_box prefab under this object. show
 * replaces any previous box, fills in the title and contents, toggles the background and activates
 * the button group for the type. The buttons run CmdOk or CmdCancel, which callers assign, and
 * then close destroys the box and clears both commands. init_ui also loads the rev text asset into
 * a revision label under this object.
 */
using UnityEngine;
using System;

public class msg_box : Singleton<msg_box> {
	public enum type { none, ok, okcancel, max, }
	public Cmd CmdOk;
	public Cmd CmdCancel;

	GameObject _go_tmpl;
	GameObject _go_root;
	public GameObject _go_ver;

	public void init() {
		init_ui();
	}

	void init_ui() {
		gameObject.layer = LayerMask.NameToLayer("NGUI");
		_go_tmpl = Resources.Load("UI_Common/msg_box") as GameObject;

		TextAsset reviFile = Resources.Load("rev", typeof(TextAsset)) as TextAsset;

		string revi = reviFile.text;
		// Newlines are removed so the revision shows on a single line.
		revi = revi.Replace("\n", string.Empty);

		GameObject verStr = Resources.Load("UI_Common/revision") as GameObject;
		GameObject label = extend_func.Find(verStr, "Label");
		label.GetComponent <UILabel>().text = revi;
		_go_ver = NGUITools.AddChild(_go_ver, verStr);
		extend_func.set_parent(_go_ver, gameObject, false);
	}

	public void show(string title, string contents, type type_ = msg_box.type.none, bool bg_ = false) {
		Destroy(_go_root);

		_go_root = NGUITools.AddChild(this.gameObject, _go_tmpl);
		
		GameObject go;

		go = extend_func.Find(_go_root, "Sprite_bg");
		if (go != null){
			go.SetActive(bg_);
		}

		go = extend_func.Find(_go_root, "lb_title");
		if (go != null) {
			go.GetComponent<UILabel>().text = title;
		}

		go = extend_func.Find(_go_root, "lb_contents");
		if (go != null) {
			go.GetComponent<UILabel>().text = contents;
		}

		// Sized by type.max and indexed by enum value; the slot for none is never filled.
		GameObject[] go_group = new GameObject[(int)type.max];
		go_group[(int)type.ok] = extend_func.Find(_go_root, "group_ok");
		go_group[(int)type.okcancel] = extend_func.Find(_go_root, "group_okcancel");

		// Type none shows neither button group, leaving a box that only close can dismiss.
		if (type_ == type.none) {
			go_group[(int)type.ok].SetActive(false);
			go_group[(int)type.okcancel].SetActive(false);
		}
		else if (type_ == type.ok) {
			go_group[(int)type.ok].SetActive(true);
			go_group[(int)type.okcancel].SetActive(false);

			go = extend_func.Find(go_group[(int)type.ok], "btn_ok");
			util_help.ConnEventOnClick(go, this, "onclick_ok");
		}
		else if (type_ == type.okcancel) {
			go_group[(int)type.ok].SetActive(false);
			go_group[(int)type.okcancel].SetActive(true);

			go = extend_func.Find(go_group[(int)type.okcancel], "btn_ok");
			util_help.ConnEventOnClick(go, this, "onclick_ok");
			
			go = extend_func.Find(go_group[(int)type.okcancel], "btn_cancel");
			util_help.ConnEventOnClick(go, this, "onclick_cancel");
		}
	}

	public void close() {
		if (_go_root != null) {
			UnityEngine.Object.Destroy(_go_root);
		}

		if (CmdOk != null) {
			// Cleared so that commands from one box never fire for the next.
			CmdOk = null;
		}

		if (CmdCancel != null) {
			CmdCancel = null;
		}
	}

	void onclick_ok() {
		// The command runs before close, while the box still exists.
		if (CmdOk != null)
			CmdOk.Execute();
		close();
	}

	void onclick_cancel() {
		if (CmdCancel != null)
			CmdCancel.Execute();
		close();
	}
}
