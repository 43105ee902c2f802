/*
 * Holds the player's name, gold, jewels and a First flag. set_info copies the first three from a
 * char_info packet and leaves First unchanged, while clear resets everything with First back to
 * true.
 */
using UnityEngine;

public class my_info : Singleton<my_info> {
	private string _name;
	private long _gold;
	private int _jewel;
	private bool _first = true;

	public string Name { get { return _name; } }
	public long Gold { get { return _gold; } set { _gold = value; } }
	public int Jewel { get { return _jewel; } set { _jewel = value; } }
	public bool First { get { return _first; } set { _first = value; } }
	
	public void set_info(up.char_info info_) {
		_name = info_.name_;
		_gold = info_.gold_count_;
		_jewel = info_.jewel_count_;
	}

	public void clear() {
		_name = string.Empty;
		_gold = 0;
		_jewel = 0;
		_first = true;
	}
}
