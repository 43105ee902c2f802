/*
 * Queued command that sends the receipt of the oldest pending purchase to the server.
 */
using UnityEngine;

public class cmd_purchase_successed : Cmd {
    public cmd_purchase_successed() {}

    public override void Execute() {
        Singleton<purchase_mgr>.Inst.ReceiptFromQueue();
    }
}
