/*
 * Typed access to the images in Properties/Resources.resx, written in the style of the class the
 * resource designer generates. Each property loads its image from the embedded
 * DalriZo.Properties.Resources resources; the entries currently point at a blank placeholder image.
 */
using System.Resources;

namespace DalriZo.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// The cached ResourceManager for this assembly's DalriZo.Properties.Resources resources.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("DalriZo.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Looks up the image resource "dalrizo_logo".
        /// </summary>
        internal static Bitmap dalrizo_logo
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("dalrizo_logo");
            }
        }

        /// <summary>
        /// Looks up the image resource "dashboard".
        /// </summary>
        internal static Bitmap dashboard
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("dashboard");
            }
        }

        /// <summary>
        /// Looks up the image resource "inventory".
        /// </summary>
        internal static Bitmap inventory
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("inventory");
            }
        }

        /// <summary>
        /// Looks up the image resource "purchasing".
        /// </summary>
        internal static Bitmap purchasing
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("purchasing");
            }
        }

        /// <summary>
        /// Looks up the image resource "reports".
        /// </summary>
        internal static Bitmap reports
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("reports");
            }
        }

        /// <summary>
        /// Looks up the image resource "customers".
        /// </summary>
        internal static Bitmap customers
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("customers");
            }
        }

        /// <summary>
        /// Looks up the image resource "system".
        /// </summary>
        internal static Bitmap system
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("system");
            }
        }

        /// <summary>
        /// Looks up the image resource "security".
        /// </summary>
        internal static Bitmap security
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("security");
            }
        }

        /// <summary>
        /// Looks up the image resource "about".
        /// </summary>
        internal static Bitmap about
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("about");
            }
        }
    }
}
