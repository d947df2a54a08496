// Does the host's part of a sync with the batch provider: usage is [-whatif] PATH.
using System;
using System.IO;
using Microsoft.Web.Deployment;
using MSDeployCustomProviders;

// Runs both sides of a sync on one path. It checks and reads the path as a source, then adds or
// updates that same path as a destination, passing the what-if flag through, and reports the key
// attribute and byte count. It returns 1 when no path is given and 2 when the source check fails.
BatchProviderFactory factory = new BatchProviderFactory();
bool whatIf = args.Length > 0 && args[0] == "-whatif";
// The path is missing when there are no arguments or the flag is the only one; otherwise the last
// argument is the path, so [-whatif, run.sh] uses run.sh.
if (args.Length == (whatIf ? 1 : 0))
{
    Console.WriteLine(factory.FriendlyName + ": " + factory.Description + ", e.g. " + factory.ExamplePath);
    return 1;
}

DeploymentProviderContext context = new DeploymentProviderContext(args[^1]);
DeploymentObjectProvider source = factory.CreateProvider(context, new DeploymentBaseContext(false));
try
{
    source.GetAttributes(new DeploymentAddAttributeContext());
}
catch (DeploymentException e)
{
    Console.Error.WriteLine("error: " + e.Message);
    return 2;
}
DeploymentAttribute key = source.CreateKeyAttribute();
MemoryStream content = new MemoryStream();
using (Stream stream = source.GetStream())
{
    stream.CopyTo(content);
}

DeploymentObjectProvider destination = factory.CreateProvider(context, new DeploymentBaseContext(true));
DeploymentObject sourceObject = new DeploymentObject(source.ProviderContext);
bool exists = true;
try
{
    destination.GetAttributes(new DeploymentAddAttributeContext());
}
catch (DeploymentException)
{
    exists = false;
}
// A destination whose attribute check threw counts as absent, so Add is used for it instead of
// Update.
if (exists)
{
    destination.Update(sourceObject, whatIf);
}
else
{
    destination.Add(sourceObject, whatIf);
}
Console.WriteLine(source.Name + ": " + key.Name + "=" + key.Value + ", " + content.Length + " bytes"
                  + (whatIf ? ", what-if pass" : ""));
return 0;
