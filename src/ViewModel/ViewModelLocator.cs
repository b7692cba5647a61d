using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace Shikalog.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// <para>
    /// See http://www.mvvmlight.net
    /// </para>
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            // All view models resolve through SimpleIoc.Default. Register is called without a
            // factory, so each GetInstance returns the same shared instance.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Registering the same type twice in SimpleIoc throws. Because of this, a second
            // ViewModelLocator (for example, one declared in XAML) would fail alongside the static
            // Instance.
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<ProgressViewModel>();
            SimpleIoc.Default.Register<SearchViewModel>();
            SimpleIoc.Default.Register<OptionViewModel>();
            SimpleIoc.Default.Register<UpdateExtensionViewModel>();
            SimpleIoc.Default.Register<VersionViewModel>();
            SimpleIoc.Default.Register<AreaCategoryChooseViewModel>();
        }

        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();
        /// <summary>
        /// This returns a shared instance, so Init must be called each time the search dialog is
        /// reused.
        /// </summary>
        public SearchViewModel Search => ServiceLocator.Current.GetInstance<SearchViewModel>();
        public ProgressViewModel Progress => ServiceLocator.Current.GetInstance<ProgressViewModel>();
        public OptionViewModel Option => ServiceLocator.Current.GetInstance<OptionViewModel>();
        public UpdateExtensionViewModel UpdateExtension => ServiceLocator.Current.GetInstance<UpdateExtensionViewModel>();
        public VersionViewModel Version => ServiceLocator.Current.GetInstance<VersionViewModel>();
        public AreaCategoryChooseViewModel AreaCategoryChoose => ServiceLocator.Current.GetInstance<AreaCategoryChooseViewModel>();

        /// <summary>
        /// This is created on first access to the class. The constructor above registers everything
        /// at that point.
        /// </summary>
        public static ViewModelLocator Instance { get; } = new ViewModelLocator();

        /// <summary>
        /// Cleans up all the resources.
        /// </summary>
        public static void Cleanup()
        {
        }
    }
}
