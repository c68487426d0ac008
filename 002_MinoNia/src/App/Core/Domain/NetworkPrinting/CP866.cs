/*
 * Encodes a string into single bytes through a fixed table from code points to bytes. Codes below
 * 26 pass through, listed codes are remapped by a switch, one full-width range is shifted down,
 * and every other code is cast to a byte.
 */
using System;

namespace MinoNia.App.Core.Domain.NetworkPrinting
{
    public static class CP866
    {
        /// <summary>
        /// A null str throws NullReferenceException at ToCharArray, and an empty string gives an
        /// empty array. The result has exactly one byte per char, so a character stored as two
        /// surrogate chars becomes two bytes.
        /// </summary>
        public static Byte[] GetBytes(string str)
        {
            // index walks chars and target walks bytes; both rise once per pass, so they stay
            // equal.
            int index = 0;
            int target = 0;
            // count starts at the char count and drops by one each pass, so the loop runs once per
            // char.
            int count = str.ToCharArray().Length;
            byte[] bytes = new byte[count];
            char[] chars = str.ToCharArray();
            while (count > 0)
            {
                // The char's UTF-16 code becomes an int so the switch and range checks compare
                // numbers; for example, 'A' gives 65.
                int charIndex = chars[index++];
                count--;

                // Codes 0 through 25 skip all remapping and are written unchanged; for example, 9
                // stays 9.
                if (charIndex >= 26)
                {
                    // The switch runs only for codes 26 and above, and a code that matches no case
                    // keeps its value.
                    switch (charIndex)
                    {

                        // 26, 28 and 127 are rotated among themselves: 26 becomes 127, 28 becomes
                        // 26 and 127 becomes 28.
                        case 26: charIndex = 127; break;
                        case 28: charIndex = 26; break;
                        case 127: charIndex = 28; break;
                        case 160: charIndex = 255; break;
                        case 164: charIndex = 253; break;
                        case 167: charIndex = 21; break;
                        case 176: charIndex = 248; break;
                        case 182: charIndex = 20; break;
                        case 183: charIndex = 250; break;
                        // Single cases map one code to one byte, and some bytes have several
                        // sources (8962 and 26 both become 127, and 9474 and 65512 both become
                        // 179), so the output cannot always be mapped back.
                        case 1025: charIndex = 240; break;
                        case 1028: charIndex = 242; break;
                        case 1031: charIndex = 244; break;
                        case 1038: charIndex = 246; break;
                        // This block maps by subtraction: 1040 - 912 = 128 and 1087 - 912 = 175,
                        // so these 48 codes fill bytes 128 to 175 in order.
                        case 1040: case 1041: case 1042: case 1043:
                        case 1044: case 1045: case 1046: case 1047:
                        case 1048: case 1049: case 1050: case 1051:
                        case 1052: case 1053: case 1054: case 1055:
                        case 1056: case 1057: case 1058: case 1059:
                        case 1060: case 1061: case 1062: case 1063:
                        case 1064: case 1065: case 1066: case 1067:
                        case 1068: case 1069: case 1070: case 1071:
                        case 1072: case 1073: case 1074: case 1075:
                        case 1076: case 1077: case 1078: case 1079:
                        case 1080: case 1081: case 1082: case 1083:
                        case 1084: case 1085: case 1086: case 1087:
                            charIndex = charIndex - 912; break;
                        // This block shifts by a different amount: 1088 - 864 = 224 and 1103 - 864
                        // = 239, giving bytes 224 to 239.
                        case 1088: case 1089: case 1090: case 1091:
                        case 1092: case 1093: case 1094: case 1095:
                        case 1096: case 1097: case 1098: case 1099:
                        case 1100: case 1101: case 1102: case 1103:
                            charIndex = charIndex - 864; break;
                        case 1105: charIndex = 241; break;
                        case 1108: charIndex = 243; break;
                        case 1111: charIndex = 245; break;
                        case 1118: charIndex = 247; break;
                        // Leading zeros, as in 007, are plain decimal literals in C#, not octal,
                        // so 007 is 7 and 019 is 19.
                        case 8226: charIndex = 007; break;
                        case 8252: charIndex = 019; break;
                        case 8470: charIndex = 252; break;
                        case 8592: charIndex = 027; break;
                        case 8593: charIndex = 024; break;
                        case 8594: charIndex = 026; break;
                        case 8595: charIndex = 025; break;
                        case 8596: charIndex = 029; break;
                        case 8597: charIndex = 018; break;
                        case 8616: charIndex = 023; break;
                        case 8729: charIndex = 249; break;
                        case 8730: charIndex = 251; break;
                        case 8735: charIndex = 028; break;
                        case 8962: charIndex = 127; break;
                        case 9472: charIndex = 196; break;
                        case 9474: charIndex = 179; break;
                        case 9484: charIndex = 218; break;
                        case 9488: charIndex = 191; break;
                        case 9492: charIndex = 192; break;
                        case 9496: charIndex = 217; break;
                        case 9500: charIndex = 195; break;
                        case 9508: charIndex = 180; break;
                        case 9516: charIndex = 194; break;
                        case 9524: charIndex = 193; break;
                        case 9532: charIndex = 197; break;
                        case 9552: charIndex = 205; break;
                        case 9553: charIndex = 186; break;
                        case 9554: charIndex = 213; break;
                        case 9555: charIndex = 214; break;
                        case 9556: charIndex = 201; break;
                        case 9557: charIndex = 184; break;
                        case 9558: charIndex = 183; break;
                        case 9559: charIndex = 187; break;
                        case 9560: charIndex = 212; break;
                        case 9561: charIndex = 211; break;
                        case 9562: charIndex = 200; break;
                        case 9563: charIndex = 190; break;
                        case 9564: charIndex = 189; break;
                        case 9565: charIndex = 188; break;
                        case 9566: charIndex = 198; break;
                        case 9567: charIndex = 199; break;
                        case 9568: charIndex = 204; break;
                        case 9569: charIndex = 181; break;
                        case 9570: charIndex = 182; break;
                        case 9571: charIndex = 185; break;
                        case 9572: charIndex = 209; break;
                        case 9573: charIndex = 210; break;
                        case 9574: charIndex = 203; break;
                        case 9575: charIndex = 207; break;
                        case 9576: charIndex = 208; break;
                        case 9577: charIndex = 202; break;
                        case 9578: charIndex = 216; break;
                        case 9579: charIndex = 215; break;
                        case 9580: charIndex = 206; break;
                        case 9600: charIndex = 223; break;
                        case 9604: charIndex = 220; break;
                        case 9608: charIndex = 219; break;
                        case 9612: charIndex = 221; break;
                        case 9616: charIndex = 222; break;
                        case 9617: charIndex = 176; break;
                        case 9618: charIndex = 177; break;
                        case 9619: charIndex = 178; break;
                        case 9632: charIndex = 254; break;
                        case 9644: charIndex = 022; break;
                        case 9650: charIndex = 030; break;
                        case 9658: charIndex = 016; break;
                        case 9660: charIndex = 031; break;
                        case 9668: charIndex = 017; break;
                        case 9675: charIndex = 009; break;
                        case 9688: charIndex = 008; break;
                        case 9689: charIndex = 010; break;
                        case 9786: charIndex = 001; break;
                        case 9787: charIndex = 002; break;
                        case 9788: charIndex = 015; break;
                        case 9792: charIndex = 012; break;
                        case 9794: charIndex = 011; break;
                        case 9824: charIndex = 006; break;
                        case 9827: charIndex = 005; break;
                        case 9829: charIndex = 003; break;
                        case 9830: charIndex = 004; break;
                        case 9834: charIndex = 013; break;
                        case 9835: charIndex = 014; break;
                        case 65512: charIndex = 179; break;
                        case 65513: charIndex = 027; break;
                        case 65514: charIndex = 024; break;
                        case 65515: charIndex = 026; break;
                        case 65516: charIndex = 025; break;
                        case 65517: charIndex = 254; break;
                        case 65518: charIndex = 009; break;
                    }

                    // Switch results never exceed 255, so only untouched codes can match. Codes
                    // 65281 to 65374 shift down by 65248 into 33 to 126; for example, 65313
                    // becomes 65.
                    if ((charIndex >= 65281 && charIndex <= 65374))
                    {
                        charIndex -= 65248;
                    }
                }

                // A code from 128 to 255 that no case changed is written as is, so 200 stays 200.
                // In the default unchecked context, a larger unmatched code keeps only its low 8
                // bits, so 300 becomes 44.
                if (bytes != null) bytes[target++] = (byte)charIndex;
            }

            return bytes;
        }
    }
}
