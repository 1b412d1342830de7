/*
 * Evaluates script conditions of the form "left op right" with space-separated tokens. eval splits
 * the text, expand turns each operand into a number (a flag value, a RAND range or a literal), and
 * evalEnvStr maps %NAME% tokens to flag indexes. Any parse failure makes the condition false.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Script
{
    /// <summary>
    /// 制御構文を実行するクラス
    /// 独自言語解析エンジン
    /// コマンド名の次は最初の加算式性を見るを解釈するため
    /// すべての加算式は半角スペース区切り
    /// 例:if varStr >= 0 GOTO label0
    /// -標準 ↑ 加算式性                    ↑ 加算式性 ↑ コマンド
    /// </summary>
    public static class ConditionalExpression
    {
        /// <summary>
        /// コマンドに記載された環境変数を本来の値に戻すメソッド
        /// </summary>
        public static int evalEnvStr(string val)
        {
            #region ご家庭環境

            // The names map to indexes in the flags list; for example %GAME_READY% is index 20 and
            // %INPUT_A% is index 2, and expand then reads flags at that index.
            if (val == "%RESULT%") return 1;
            if (val == "%TRIAL%") return 0;
            if (val == "%DIRECT_DRAW%") return 12;
            if (val == "%GAME_ACTIVE%") return 14;
            if (val == "%IS_PHONE%") return 13;
            if (val == "%GAME_PAUSE%") return 15;
            if (val == "%GAME_RETRY%") return 16;
            if (val == "%GAME_CLEAR%") return 17;
            if (val == "%GAME_OVER%") return 18;
            if (val == "%GAME_EXIT%") return 19;
            if (val == "%GAME_READY%") return 20;
            #endregion

            #region 操作パッド環境
            if (val == "%INPUT_A%") return 2;
            if (val == "%INPUT_B%") return 3;
            if (val == "%INPUT_X%") return 4;
            if (val == "%INPUT_Y%") return 5;
            if (val == "%INPUT_UP%") return 6;
            if (val == "%INPUT_DOWN%") return 7;
            if (val == "%INPUT_LEFT%") return 8;
            if (val == "%INPUT_RIGHT%") return 9;
            if (val == "%INPUT_LB%") return 10;
            if (val == "%INPUT_RB%") return 11;
            #endregion

            // Any other %-token is read as a numeric index after dropping its first character: %5
            // gives 5, while %5% leaves 5%, which int.Parse rejects.
            val = val.Remove(0, 1);

            return int.Parse(val, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 展開された値か変数を検索してその値を返すメソッド
        /// </summary>
        public static int expand(string val, System.Collections.Generic.List<int> flags)
        {
            int re = 0;
            // Returns on the first pass, so this loop acts as an if. An index past the end of
            // flags reads as 0 rather than failing.
            while (val.StartsWith("%"))
            {
                re = evalEnvStr(val);
                if (re < flags.Count)
                {
                    return flags[re];
                }
                else
                {
                    return 0;
                }
            }
            if (val.StartsWith("RAND"))
            {
                // RAND:min:max returns Random.Next(min, max), whose upper bound is excluded, so
                // RAND:1:4 gives 1, 2 or 3. A min above max throws inside the try and yields 0, as
                // does any other shape.
                string[] rang = val.Split(':');
                if (rang.Length != 3)
                {
                    return 0;
                }
                try
                {
                    int min = int.Parse(rang[1], System.Globalization.CultureInfo.InvariantCulture);
                    int max = int.Parse(rang[2], System.Globalization.CultureInfo.InvariantCulture);
                    Random rand = new Random();
                    return rand.Next(min, max);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            return int.Parse(val, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// !!重要メソッド
        /// スクリプトで記述された命令文を分割して論理式( true or false ）で求める
        /// </summary>
        public static bool eval(string exp, System.Collections.Generic.List<int> flags)
        {
            // Only tokens 0 to 2 are read, so anything after the right operand is ignored; a
            // double space produces an empty token, which fails to parse and makes the result
            // false.
            string[] eara = exp.Split(' ');
            int[] op;
            if (eara.Length < 3)
            {
                return false;
            }
            try
            {
                op = new int[] { expand(eara[0], flags), expand(eara[2], flags) };
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
            // Example: "%GAME_OVER% == 1" with flags[18] = 1 compares 1 with 1 and returns true;
            // an unknown operator returns false.
            switch (eara[1])
            {
                case "==":
                    return op[0] == op[1];
                case "!=":
                    return op[0] != op[1];
                case ">":
                    return op[0] > op[1];
                case ">=":
                    return op[0] >= op[1];
                case "<":
                    return op[0] < op[1];
                case "<=":
                    return op[0] <= op[1];
                default:
                    return false;
            }
        }
    }
}
