namespace ELDENIA.Arena.UI.Visualization {
    using System;
    using System.Reflection;
    using ELDENIA.ADK.UI;

    /// <summary>
    /// Use the TypeConverterResource to retrieve a resource for the given type from the embedded
    /// resource file of the given type's assembly .
    /// </summary>    
    public class TypeConverterResourceAttribute : Attribute {
        private readonly string m_resource;
        private readonly Assembly m_assembly;

        /// <summary>
        /// Initializes a new instance of the TypeConverterResourceAttribute with the specified resource and assembly type.
        /// </summary>
        /// <param name="resource">The name of the resource file.</param>
        /// <param name="assemblyType">A type of the assembly holding the resource file.</param>
        public TypeConverterResourceAttribute(string resource, Type assemblyType) {
            m_resource = resource;
            // Throws if assemblyType is null.
            m_assembly = assemblyType.Assembly;

            // If the named resource is not found in the type's assembly, the application resource
            // assembly is used instead.
            string resFileClassName = ResourceHelper.SearchAssemblyResourceFile(m_assembly, resource);
            if (resFileClassName == null || resFileClassName == "") {
                m_assembly = CServiceManager.Instance.ApplicationResourceAssembly;
            }
        }

        /// <summary>
        /// Returns the name of the resource file associated with the attribute.
        /// </summary>
        /// <value>The resource file name associated with the attribute.</value>
        public string Resource {
            get {
                return m_resource;
            }
        }

        /// <summary>
        /// Gets the assembly that holds the resource file.
        /// </summary>
        /// <value>The assembly that holds the resource file.</value>
        public Assembly Assembly {
            get {
                return m_assembly;
            }
        }
    }
}
