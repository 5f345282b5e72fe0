/*
 * Defines the ISO 8583 data element numbers this library handles, each with a Description label.
 * The numeric value is the element number, and the label text, not the member name, is what
 * BeforeParse shows. Members and labels do not always match: response_code is element 25 but is
 * labelled as the POS condition code. Match on the number, not the member name.
 */
using System.ComponentModel;

namespace BrilaRen
{
    /// <summary>
    /// The class only holds the nested enum, so code refers to it as Enums.Fields.
    /// </summary>
    public class Enums
    {
		  /// <summary>
		  /// The values are not contiguous. Every index that Parse can fill, from 0 through 127,
		  /// has a member here. BeforeParse relies on this because it casts each filled index to
		  /// this type to look up its label.
		  /// </summary>
		  public enum Fields
		  {
				/// <summary>
				/// Zero is not a bitmap position. It holds the MTI, which Parse stores at index 0
				/// and Build takes as a separate argument.
				/// </summary>
				[Description("Message Type Indicator")]
				MTI = 0,

				/// <summary>
				/// Element 1 holds the bitmap text that Build computes and Parse reads right after
				/// the MTI.
				/// </summary>
				[Description("Bitmap")]
				Bitmap = 1,

				[Description("Primary Account Number (PAN)")]
				PAN = 2,

				[Description("Processing Code")]
				tran_type = 3,

				[Description("Amount, transaction")]
				trans_amount = 4,

				[Description("Amount, Reconciliation")]
				Conversion_amount = 6,

				[Description("Trans_date_time")]
				Trans_date_time = 7,

				[Description("Conversion_date")]
				Conversion_date = 9,

				[Description("System Trace Number")]
				System_trace_no = 11,

				[Description("Expiration Date")]
				expiration_date = 14,

				[Description("Merchant Category Code")]
				MCC = 18,

				[Description("Point of Service (POS) Entry Mode")]
				Pos_entry_mode = 22,

				[Description("Card Sequence Number")]
				card_seq_number = 23,

				[Description("Point of Service (POS) Condition Code")]
				response_code = 25,

				[Description("Track 2 Data")]
				track_2_data = 35,

				[Description("Retrieval Reference Number (RRN)")]
				RRN = 37,

				[Description("Authorization Identification Response")]
				authorization_no = 38,

				[Description("Response Code")]
				F39_response = 39,

				[Description("Card Acceptor Terminal Identification (TID)")]
				retailer = 41,

				[Description("Card Acceptor Identification Code")]
				comp_retailer_num = 42,

				[Description("Card Acceptor Name/Location")]
				auth_code = 43,

				[Description("Additional Data - ISO")]
				dsp_messages = 47,

				[Description("Additional Data - Private")]
				additional_data = 48,

				[Description("Transaction Currency Code")]
				currency = 49,

				[Description("Amount, Conversion")]
				conversion_currency = 51,

				[Description("Security Related Control Information")]
				Security = 53,

				[Description("Additional Amounts")]
				additional_amounts = 54,

				[Description("Integrated Circuit Card (ICC) System Related Data")]
				EMV_data = 55,

				/// <summary>
				/// The escaped quotes are part of the label, so GetEnumDescription returns the text
				/// with its quotes.
				/// </summary>
				[Description("\"Credit terms defs\"")]
				Credit_terms_defs = 57,

				[Description("\"Special payment terms\"")]
				Special_payment_terms = 58,

				[Description("Message Specs")]
				message_specs = 59,

				[Description("Response Reason Code")]
				ashreason = 60,

				[Description("Point of Service (POS) Data")]
				pos_data = 61,

				[Description("Original Data Element")]
				original_data = 90,

				[Description("Settlement Message Originator Data")]
				addendum1_settl = 104,

				/// <summary>
				/// Several members share this label, so in BeforeParse output only IsoField.No
				/// tells them apart.
				/// </summary>
				[Description("Reserved – National")]
				addendum1 = 111,

				[Description("\"Rav sapak mutav\"")]
				Rav_sapak_mutav = 112,

				[Description("Reserved – National")]
				addendum2 = 113,

				[Description("\"Special Info\"")]
				Special_info = 114,

				[Description("Advice/Request Message Text")]
				Software_details = 115,

				[Description("\"Test Fiels\"")]
				Test_fiels = 116,

				[Description("Reserved - National Use")]
				special_pan_entry_desc = 117,

				[Description("Reserved – National")]
				addendum2_settl = 118,

				[Description("Two-phased Completion")]
				Two_phase_request = 119,

				[Description("AVS/AAVS Response")]
				AVS = 120,

				[Description("Reserved – National")]
				addendum_P2PE = 121,

				[Description("Reserved – National")]
				addendum3_settl = 122,

				[Description("Reserved – National")]
				addendum4_settl = 123,

				[Description("Reserved – National")]
				Ashrait_decision = 124,

				[Description("Reserved – National")]
				addendum6_settl = 126,

				[Description("Reserved – National")]
				petrol = 127
		  }
    }
}
