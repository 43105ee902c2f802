/*
 * Describes one debug command: its label, how many arguments it takes, the delegate to run with
 * them, a description and an optional starting value.
 */
using UnityEngine;

// 명령어 -> 파라미터 갯수 -> 함수 콜

public delegate void execute(object[] args);

public class gm_cmd {
    #region member variables (4)
    public string name;
    public int arg_cnt;
    public execute func;
    public string desc;
    public object init_val;
    #endregion 
    #region Constructors (1)
    public gm_cmd(string out_name, int cnt, execute fn, string d_, object init_ = null ) {
        name = out_name;
        arg_cnt = cnt;
        func = fn;
        desc = d_;
        init_val = init_;
    }
    #endregion 
}
