/*
 * Entry point: it passes the first command-line argument to StateDecision and returns the
 * resulting license state as the process exit code.
 */
namespace KeyCheck
{
    class CheckStart
    {
        /// <summary>
        /// アプリケーションのエントリポイントです。
        /// </summary>
        /// <param name="args">起動パラメータが１つめの要素に格納される
        /// 1:LDR 2:NV2,3:NV3,4:NV4</param>
        /// <returns>正常：0  試用：1  エラー：2</returns>
        static int Main(string[] args)
        {
            int ret_code;
            StateDecision sd = new StateDecision();

            // With no argument the result is 2, the same value as Constants.UNACTIVE. Any
            // arguments after the first are ignored.
            if (args.Length == 0)
            {
                return 2;
            }
            else
            {
                ret_code = sd.ApplicationMode(args[0]);
                return ret_code;
            }

        }
    }
}
