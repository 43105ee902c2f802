using UnityEngine;
using System.Collections.Generic;

public enum str_client {
	C_ERROR,
	C_ERR_NO_SOCKET,
}

/// <summary>
/// Result codes the server sends; 0 is success.
/// </summary>
public enum error_type : ushort {
	E_SUCCESS = 0,
	E_OLD_VERSION,
	E_NO_USER,
	E_BAD_TOKEN,
	E_NO_ORDER,
}

/// <summary>
/// The string table, loaded from the str_table text resource: one "key=text" a line.
/// </summary>
public class str_mgr : Singleton<str_mgr> {
	Dictionary<string, string> _table = new Dictionary<string, string>();

	public void init() {
		TextAsset file = Resources.Load("str_table", typeof(TextAsset)) as TextAsset;
		_table.Clear();
		foreach (string line in file.text.Split('\n')) {
			int cut = line.IndexOf('=');
			if (cut > 0)
				_table[line.Substring(0, cut).Trim()] = line.Substring(cut + 1).Trim();
		}
	}

	public string get(str_client s_) {
		return get(s_.ToString());
	}

	public string get(error_type e_) {
		return get(e_.ToString());
	}

	string get(string key_) {
		string text;
		return _table.TryGetValue(key_, out text) ? text : key_;
	}
}
