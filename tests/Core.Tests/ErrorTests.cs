using Gartavan.ImageKit;
using Xunit;

public class ErrorTests
{
    // One part sets a spelling, another compares with its own: the spellings of one state must meet,
    // and states that callers tell apart (ScanApp's message switch) must stay apart.
    [Fact]
    public void SpellingsOfOneStateShareAValueAndOtherStatesDiffer()
    {
        Assert.Equal(Error.ERROR_NONE, Error.Success);
        Assert.Equal(Error.NoneError, Error.ERR_OK);
        Assert.Equal(Error.UserCancelled, Error.this_dll_progress_return_false);
        Assert.NotEqual(Error.ERROR_NONE, Error.ERROR_NONENOTIFY);
        Assert.NotEqual(Error.NoMemory, Error.NotSupported);
        Assert.NotEqual(Error.FileNotFound, Error.InvalidFile);
    }
}
