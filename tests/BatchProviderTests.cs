/*
 * Tests the batch provider through its factory: a source checks that its file exists, keys it by
 * path and streams its bytes, while a destination runs its path as a script on Add.
 */
using System.IO;
using Microsoft.Web.Deployment;
using MSDeployCustomProviders;
using Xunit;

public class BatchProviderTests
{
    private static DeploymentObjectProvider Create(string path, bool isDestination)
    {
        return new BatchProviderFactory().CreateProvider(new DeploymentProviderContext(path),
                                                         new DeploymentBaseContext(isDestination));
    }

    [Fact]
    public void SourceChecksKeysAndStreamsTheFile()
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "echo hi");
        DeploymentObjectProvider source = Create(path, false);
        source.GetAttributes(null);
        DeploymentAttribute key = source.CreateKeyAttribute();
        Assert.Equal(("path", path), (key.Name, key.Value));
        using (StreamReader reader = new StreamReader(source.GetStream()))
        {
            Assert.Equal("echo hi", reader.ReadToEnd());
        }
        Assert.Equal("File <" + path + "x> does not exist",
                     Assert.Throws<DeploymentException>(() => Create(path + "x", false).GetAttributes(null)).Message);
        // The destination side throws from GetAttributes even though the file exists.
        Assert.Throws<DeploymentException>(() => Create(path, true).GetAttributes(null));
    }

    [Fact]
    public void DestinationRunsTheScriptToItsEndUnlessWhatIf()
    {
        string script = Path.GetTempFileName();
        // The script sleeps before logging to its own path plus .log, so a single line right after
        // Add shows that Add waited for the script to finish.
        File.WriteAllText(script, "#!/bin/sh\nsleep 0.5\necho ran >> \"$0.log\"\n");
        // This needs a Unix platform; the script can stay unwritable because it writes only to the
        // log.
        File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserExecute);
        DeploymentObjectProvider destination = Create(script, true);
        DeploymentObject source = new DeploymentObject(new DeploymentProviderContext(script));
        destination.Add(source, false);
        Assert.Single(File.ReadAllLines(script + ".log"));
        destination.Add(source, true);
        destination.Add(new DeploymentObject(new DeploymentProviderContext(script + "x")), false);
        destination.Update(source, false);
        // Exactly one of the what-if add, the add from a missing source path and the update
        // appends a line, which gives two in all.
        Assert.Equal(2, File.ReadAllLines(script + ".log").Length);
    }
}
