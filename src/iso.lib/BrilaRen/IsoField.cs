/*
 * Holds one element produced by BeforeParse: its number, its Fields description label and its
 * value text.
 */
namespace BrilaRen
{
    public class IsoField
    {
        public int No { get; set; }
        public string Field { get; set; }
        public string Value { get; set; }

        public IsoField(int no, string field, string value)
        {
            No = no;
            Field = field;
            Value = value;
        }
    }
}
