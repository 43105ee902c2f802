using OnePF;
using UnityEngine;
using Xunit;

public class PurchaseGmTests {
	[Fact]
	public void an_unpaid_purchase_is_refused_and_sends_no_receipt() {
		using (world w = new world()) {
			w.login();
			w.run("click btn_buy");
			Assert.Contains("purchaseFailedEvent", w.log);
			// Leaves time for any receipt to go out before checking that none did.
			w.player.wait(0.3);
			Assert.DoesNotContain("RECEIPT", w.log);
		}
	}

	[Fact]
	public void a_paid_purchase_and_an_unconsumed_one_are_receipted_consumed_and_confirmed() {
		using (world w = new world()) {
			// The purchase is made while the player is stopped, with paying on, so the game starts
			// already owning an unconsumed order, whose id is kept to find it in the receipt.
			w.stop();
			OpenIAB.set_paying(true);
			OpenIAB.purchaseProduct("jam_001", "");
			string old_order = OpenIAB.owned()[0].OrderId;
			w.start();
			w.login();
			w.run("click btn_buy");
			// Two orders are handled, the old one and the new one, so each count must reach two.
			w.until(() => w.count("recv C_MSG_CONFIRM_RECIPT_OF_ANDROID") == 2);
			w.until(() => w.count(">>>>> C_MSG_CONFIRM_RECIPT_OF_ANDROID") == 2);
			Assert.Contains("recv C_MSG_RECEIPT_OF_ANDROID length_=", w.log);
			Assert.Contains("{\"oi\":\"" + old_order + "\",\"pi\":\"jam_001\",\"pt\":\"", w.log);
			Assert.Contains("recv C_MSG_CONFIRM_RECIPT_OF_ANDROID length_=", w.log);
			// Both orders must be consumed after confirmation, with nothing left queued.
			Assert.Empty(OpenIAB.owned());
			Assert.DoesNotContain(Singleton<str_mgr>.Inst.get(error_type.E_NO_ORDER), w.log);
			Assert.False(Singleton<purchase_mgr>.Inst.ReceiptFromQueue());
		}
	}

	[Fact]
	public void the_gm_panel_sends_the_picked_command_with_its_argument() {
		using (world w = new world()) {
			w.login();
			w.run("click btn_send");
			Assert.Null(GameObject.Find("btn_send"));
			// Sending with no command picked logs the invalid-index message with -1, the unpicked
			// index.
			w.run("click btn_open", "click btn_send");
			Assert.Contains("선택된 GM명령 인덱스가 유효하지 않습니다. : -1", w.log);

			w.run("click item_gm_cmd(Clone)");
			Assert.Equal("Chip 얻기", w.text("lb_cmd"));
			Assert.Equal("count", w.text("lb_desc"));
			Assert.Equal("1000000000000", w.text("arg1/Label"));
			// The picked command has one argument, so only arg1 is shown, filled with its default.
			Assert.Null(GameObject.Find("arg2"));
			w.run("type arg1 5000", "click btn_send");
			Assert.Null(GameObject.Find("body"));
			w.until(() => w.log.Contains(">>>>> C_MSG_GM_COMMAND"));
			// The typed 5000 reaches the server as the chip count of "test", the nickname the
			// login creates.
			Assert.Equal(5000, w.server.chips_of("test"));

			w.run("click btn_open", "click btn_close");
			Assert.Null(GameObject.Find("body"));
		}
	}

	[Fact]
	public void an_ios_receipt_goes_in_999_character_chunks_that_join_back() {
		using (world w = new world()) {
			w.login();
			// The JSON wrapper adds 18 characters: 2100 gives 2118 characters in 3 chunks, the
			// last 120 long, and 1980 gives exactly 1998 in two full chunks.
			foreach (int length in new[] { 2100, 1998 - 18 }) {
				string token = new string('t', length);
				string json = "{\"pi\":\"p\",\"pt\":\"" + token + "\"}";
				// Ceiling division: 1998 characters give (1998 + 998) / 999 = 2 chunks.
				int chunks = (json.Length + 998) / 999;
				int before = w.count(">>>>> C_MSG_RECEIPT_OF_IOS_CONTINUE");
				Singleton<PacketSend>.Inst.receipt_of_ios("p", token);
				w.until(() => w.count(">>>>> C_MSG_RECEIPT_OF_IOS_CONTINUE") > before);
				// Carriage returns are removed so the server's joined receipt matches whatever
				// line ending was written.
				Assert.Contains("server: ios receipt " + json + "\n", w.log.Replace("\r", ""));
				Assert.Contains("recv C_MSG_RECEIPT_OF_IOS total_=" + chunks + " cur_=0 length_=999", w.log);
				Assert.Contains("recv C_MSG_RECEIPT_OF_IOS_CONTINUE total_=" + chunks + " cur_=" + (chunks - 1) + " length_=" + (json.Length - 999 * (chunks - 1)), w.log);
			}
		}
	}
}
