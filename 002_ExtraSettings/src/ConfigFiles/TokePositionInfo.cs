/*
 * Wraps a list of token settings. A new instance holds one default TokenSetting, which has a zero
 * scale and HasFXLight false.
 */
using System.Collections.Generic;

namespace ExtraSettings.ConfigFiles
{
    public class TokePositionInfo
    {
        public List<TokenSetting> TokenPositions = new List<TokenSetting>();

        public TokePositionInfo()
        {
            TokenPositions = new List<TokenSetting>();

            TokenPositions.Add(new TokenSetting());
        }
    }
}
