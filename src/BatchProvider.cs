/*
 * Runs a batch file as a Web Deploy custom provider, using the provider context path as the file
 * location. The factory builds one BatchProvider per context and reports "batch" as its name. On
 * the source side the provider checks that the file exists and exposes its path as the key
 * attribute. Add and Update run the file found at the source object's path and block until it
 * exits.
 */
using System.Diagnostics;
using System.IO;
using Microsoft.Web.Deployment;

namespace MSDeployCustomProviders
{
    public class BatchProviderFactory : DeploymentProviderFactory
    {
        public override DeploymentObjectProvider CreateProvider(DeploymentProviderContext providerContext,
                                                                DeploymentBaseContext baseContext)
        {
            return new BatchProvider(providerContext, baseContext);
        }

        public override string Description
        {
            get
            {
                return "Custom provider to execute batch files";
            }
        }

        public override string ExamplePath
        {
            get
            {
                return @"d:\batchfile.bat";
            }
        }

        public override string FriendlyName
        {
            get
            {
                return "batch";
            }
        }
    }

    public class BatchProvider : DeploymentObjectProvider
    {
        internal const string ObjectName = "batch";
        internal const string KeyAttributeName = "path";

        protected string _filePath;

        public BatchProvider(DeploymentProviderContext providerContext, DeploymentBaseContext baseContext) : base(providerContext, baseContext)
        {
        }

        public override string Name
        {
            get
            {
                return ObjectName;
            }
        }
        private string Path
        {
            get
            {
                return base.ProviderContext.Path;
            }
        }
        
        public override void GetAttributes(DeploymentAddAttributeContext addContext)
        {
            // When the provider is the destination, GetAttributes throws instead of returning
            // attributes.
            if (BaseContext.IsDestinationObject)
            {
                throw new DeploymentException("Destination signals to validate and execute the script in the source");
            }
 
            // A missing source file stops the operation here with the path in the message.
            if (!File.Exists(Path))
            {
                throw new DeploymentException("File <" + Path + "> does not exist");
            }
        }

        public override DeploymentAttribute CreateKeyAttribute()
        {
            // The key attribute "path" carries the context path and is marked Required.
            return new DeploymentAttribute(KeyAttributeName, Path, DeploymentAttributeFlags.Required);
        }

        public override Stream GetStream()
        {
            // Opened read-only; the caller owns and must dispose the stream.
            return new FileStream(Path, FileMode.Open, FileAccess.Read);
        }

        public override void Add(DeploymentObject source, bool whatIf)
        {
            // Runs the source object's path, not this provider's. With whatIf true or a missing
            // file, nothing runs and no error is raised.
            if (!whatIf && File.Exists(source.ProviderContext.Path))
            {
                ProcessStartInfo info = new ProcessStartInfo(source.ProviderContext.Path);
                info.CreateNoWindow = true;

                using Process p = new Process();
                p.StartInfo = info;

                p.Start();
                // Blocks until the batch exits; the exit code is not checked.
                p.WaitForExit();
            }
        }

        public override void Update(DeploymentObject source, bool whatIf)
        {
            // An update reruns the same file through Add.
            Add(source, whatIf);
        }

        public override DeploymentObjectFlags ObjectFlags
        {
            get
            {
                return DeploymentObjectFlags.ExternallyManaged;
            }
        }
    }
}
