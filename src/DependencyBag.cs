/*
 * Holds the providers for the host services that APEEnvironment hands out. The constructor asks
 * the host's component model to fill each attributed property. Most properties are resolved by
 * interface type as shared single instances. Two are chosen by a specific GUID instead: the
 * compiler message category and the device description builder. Only the builder's provider is not
 * shared.
 */
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.ComponentModel;
using _3S.CoDeSys.Core.LanguageModel;
using _3S.CoDeSys.Core.Messages;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Online;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.DeviceObject.DeviceDescriptionBuilder;
using _3S.CoDeSys.ObjectManagerUtilities;

namespace MelnoRio.Powerlink
{
    public class DependencyBag : IDependencyInjectable
    {
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager4> ObjectManagerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineManagerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceManagerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectManagerUtilitiesProvider { get; private set; }
      
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelManagerProvider { get; private set; }

        /// <summary>
        /// The only provider that is neither shared nor an ISharedSingleInstanceProvider, and
        /// APEEnvironment calls Create on it rather than reading Value.
        /// </summary>
        [InjectSpecificInstance("{7bac9d1c-3d8c-4ce4-b614-108cf39eeef3}")]
        public ISingleInstanceProvider<IBuilder6> DeviceDescriptionBuilderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSpecificInstance("{97f48d64-a2a3-4856-b640-75c046e37ea9}", Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> CompilerMessageCategoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager10> LanguageModelMgrProvider { get; private set; }

        public DependencyBag()
        {
            // Every property is filled during construction, so a bag is complete once new returns.
            // The private setters mean only this class and the injector can assign them.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// IDependencyInjectable requires this method, and its body is empty, so injection performs
        /// no further setup.
        /// </summary>
        public void InjectionComplete()
        {
        }
    }
}
