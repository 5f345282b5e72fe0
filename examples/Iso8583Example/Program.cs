/*
 * Builds a sample 0200 message whose field 127 is packed from sub-elements and prints it. It then
 * parses the hex string given as the first argument and prints each field's number, name and
 * value.
 */
using System;
using BrilaRen;

namespace Iso8583Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var iso = new Iso8583();

            var sub = new string[65];
            sub[2] = "123";
            sub[34] = "AB";

            var de = new string[129];
            de[3] = "000000";
            de[4] = "1500";
            de[11] = "42";
            de[41] = "1234";
            de[49] = "376";
            de[127] = iso.GetField127(sub);
            Console.WriteLine(iso.Build(ref de, "0200"));

            // The first argument is required; without it, args[0] throws before any parsing.
            foreach (var field in iso.BeforeParse(args[0]))
            {
                Console.WriteLine($"{field.No} {field.Field}: {field.Value}");
            }
        }
    }
}
