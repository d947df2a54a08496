// Stands in for the provider API of the Web Deploy host, which no registry serves here:
// only the members that the batch provider and the example call.
using System;
using System.IO;

namespace Microsoft.Web.Deployment
{
    public abstract class DeploymentProviderFactory
    {
        public abstract DeploymentObjectProvider CreateProvider(DeploymentProviderContext providerContext,
                                                                DeploymentBaseContext baseContext);
        public abstract string Description { get; }
        public abstract string ExamplePath { get; }
        public abstract string FriendlyName { get; }
    }

    public abstract class DeploymentObjectProvider
    {
        protected DeploymentObjectProvider(DeploymentProviderContext providerContext, DeploymentBaseContext baseContext)
        {
            ProviderContext = providerContext;
            BaseContext = baseContext;
        }

        public DeploymentProviderContext ProviderContext { get; }
        public DeploymentBaseContext BaseContext { get; }
        public abstract string Name { get; }
        public abstract DeploymentObjectFlags ObjectFlags { get; }
        public abstract void GetAttributes(DeploymentAddAttributeContext addContext);
        public abstract DeploymentAttribute CreateKeyAttribute();
        public abstract Stream GetStream();
        public abstract void Add(DeploymentObject source, bool whatIf);
        public abstract void Update(DeploymentObject source, bool whatIf);
    }

    public class DeploymentProviderContext(string path)
    {
        public string Path { get; } = path;
    }

    public class DeploymentBaseContext(bool isDestinationObject)
    {
        public bool IsDestinationObject { get; } = isDestinationObject;
    }

    public class DeploymentAddAttributeContext
    {
    }

    public class DeploymentObject(DeploymentProviderContext providerContext)
    {
        public DeploymentProviderContext ProviderContext { get; } = providerContext;
    }

    public class DeploymentAttribute
    {
        public DeploymentAttribute(string name, string value, DeploymentAttributeFlags flags)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public string Value { get; }
    }

    public enum DeploymentAttributeFlags
    {
        Required
    }

    public enum DeploymentObjectFlags
    {
        ExternallyManaged
    }

    public class DeploymentException(string message) : Exception(message)
    {
    }
}
