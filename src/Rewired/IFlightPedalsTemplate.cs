using Rewired.Interfaces;

namespace Rewired {
    /// <summary>
    /// Pedal-specific view of a controller template. It adds the three pedal axes to the base
    /// template members; adding a member here obliges every implementing template to provide it.
    /// </summary>
    public interface IFlightPedalsTemplate : IControllerTemplate {

        /// <summary>
        /// Accesses the Left Pedal element.
        /// To ensure compatibility with multiple versions of a Controller Template 
        /// and to avoid typos, 
        /// always access template Controller elements using the element's "Id" 
        /// properties instead of using the element Indices directly.
        /// You can get a list of element identifiers using the 
        /// Rewired Input Manager or through the API and view it in the Inspector.
        /// </summary>
        IControllerTemplateAxis leftPedal { get; }

        /// <summary>
        /// Accesses the Right Pedal element.
        /// To ensure compatibility with multiple versions of a Controller Template 
        /// and to avoid typos, 
        /// always access template Controller elements using the element's "Id" 
        /// properties instead of using the element Indices directly.
        /// You can get a list of element identifiers using the 
        /// Rewired Input Manager or through the API and view it in the Inspector.
        /// </summary>
        IControllerTemplateAxis rightPedal { get; }

        /// <summary>
        /// Accesses the Pedal Slide element.
        /// To ensure compatibility with multiple versions of a Controller Template 
        /// and to avoid typos, 
        /// always access template Controller elements using the element's "Id" 
        /// properties instead of using the element Indices directly.
        /// You can get a list of element identifiers using the 
        /// Rewired Input Manager or through the API and view it in the Inspector.
        /// </summary>
        IControllerTemplateAxis slide { get; }

    }
}
