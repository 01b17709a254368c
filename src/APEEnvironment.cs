/*
 * Gives the rest of the extension static access to the host services it needs. Every member reads
 * from a single DependencyBag, which is built only on the first access to any of them, and at that
 * point the host injects all of its providers together. Each property then returns its provider's
 * Value. CreateDeviceDescriptionBuilder is the exception: it calls Create on its provider rather
 * than reading a shared Value.
 */
using System;
using _3S.CoDeSys.Core.LanguageModel;
using _3S.CoDeSys.Core.Messages;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Online;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.DeviceObject.DeviceDescriptionBuilder;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.ObjectManagerUtilities;

namespace MelnoRio.Powerlink
{
    public class APEEnvironment
    {
        public static IDeviceRepository DeviceRepository
        {
            get
            {
                return dependencyBag.Value.DeviceRepositoryProvider.Value;
            }
        }

        public static IObjectManager4 ObjectManager
        {
            get
            {
                return dependencyBag.Value.ObjectManagerProvider.Value;
            }
        }

        public static IOnlineManager OnlineManager
        {
            get
            {
                return dependencyBag.Value.OnlineManagerProvider.Value;
            }
        }

        public static IMessageServiceWithKeys MessageServiceWithKeys
        {
            get
            {
                return dependencyBag.Value.MessageServiceProvider.Value;
            }
        }

        public static IDeviceManager DeviceManager
        {
            get
            {
                return dependencyBag.Value.DeviceManagerProvider.Value;
            }
        }

        public static IObjectManagerUtilities ObjectManagerUtilities
        {
            get
            {
                return dependencyBag.Value.ObjectManagerUtilitiesProvider.Value;
            }
        }

        public static ILanguageModelManager LanguageModelManager
        {
            get
            {
                return dependencyBag.Value.LanguageModelManagerProvider.Value;
            }
        }

        public static IEngine Engine
        {
            get
            {
                return dependencyBag.Value.EngineProvider.Value;
            }
        }

        /// <summary>
        /// Its provider is not shared and is chosen by GUID in DependencyBag, so callers fetch the
        /// builder through Create instead of a shared Value.
        /// </summary>
        public static IBuilder6 CreateDeviceDescriptionBuilder() =>
            dependencyBag.Value.DeviceDescriptionBuilderProvider.Create();

        /// <summary>
        /// The category is a specific instance selected by GUID in DependencyBag, not looked up by
        /// type alone.
        /// </summary>
        public static IMessageCategory CompilerMessageCategory
        {
            get
            {
                return dependencyBag.Value.CompilerMessageCategoryProvider.Value;
            }
        }

        /// <summary>
        /// Separate from LanguageModelManager above: this one is typed as ILanguageModelManager10
        /// and has its own provider.
        /// </summary>
        public static ILanguageModelManager10 LanguageModelMgr
        {
            get
            {
                return dependencyBag.Value.LanguageModelMgrProvider.Value;
            }
        }

        /// <summary>
        /// Lazy uses its default thread-safe mode here, so concurrent first calls build only one
        /// bag. If the DependencyBag constructor throws, Lazy caches that exception and every later
        /// property access rethrows it.
        /// </summary>
        private static Lazy<DependencyBag> dependencyBag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
