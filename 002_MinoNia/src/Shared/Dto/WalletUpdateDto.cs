/*
 * A nullable flag, so a request can hold true, false or no value.
 */
using System;

namespace MinoNia.Shared.Dto
{
    public class WalletUpdateDto
    {
        public Boolean? WalletUse { get; set; }
    }
}
