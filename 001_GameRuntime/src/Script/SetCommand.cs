using System;

using Microsoft.Xna.Framework;

/// <summary>
/// SetScript command for PRILEDEX/e
/// ※SG3の%で始まる変数の演算はやりたい放題ですが、
/// 　現在は代入と簡単な加減乗算しか行えない
/// 　条件付ジャンプスクリプトとの整合性も不安
/// </summary>
namespace Script
{
    /// <summary>
    /// Takes the form "%var op value", split on single spaces. For example, "%a += 3" adds 3. With
    /// "%a  = 1" (two spaces), the operator becomes empty and nothing is changed.
    /// </summary>
    public class SetCommand : ScriptCommand
    {
        /// <summary>
        /// 数式
        /// </summary>
        private string exp;

        /// <summary>
        /// Constructor
        /// </summary>
        public SetCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
            try
            {
                // The expression is the second token. If that token is missing, the error is shown
                // and exp is left empty.
                exp = command[1];
            }
            catch (Exception ex)
            {
                ShowScriptError();
                Console.WriteLine(ex);
                exp = string.Empty;
            }
        }

        /// <summary>
        /// Update for command state
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            int value = 0;
            string[] split = exp.Split(' ');
            // This return, and the one for a target without a leading '%', happen before Erase, so
            // the command stays in place.
            if (split.Length < 2)
                return;

            int varNo = 0;
            string varName = split[0];

            try
            {
                if (!split[0].StartsWith("%"))
                    return;

                varNo = ConditionalExpression.evalEnvStr(varName);
                // "++" and "--" need no third token. For those, value stays 0.
                if (split.Length >= 3)
                {
                    value = ConditionalExpression.expand(split[2], Engine.Flags);
                }
            }
            catch (Exception e)
            {
                // A line that cannot be evaluated is dropped, so the script goes on.
                Console.WriteLine(e);
                Erase();
                base.Update(gameTime);
                return;
            }


            switch (split[1])
            {
                case "=":
                    Engine.Flags[varNo] = value;
                    break;
                case "++":
                    Engine.Flags[varNo]++;
                    break;
                case "--":
                    Engine.Flags[varNo]--;
                    break;

                case "+=":
                    Engine.Flags[varNo] += value;
                    break;
                case "-=":
                    Engine.Flags[varNo] -= value;
                    break;
                case "*=":
                    Engine.Flags[varNo] *= value;
                    break;
                // An unknown operator changes nothing, but the command is still erased.
                default:
                    break;
            }

            Erase();
            base.Update(gameTime);
        }
    }
}
