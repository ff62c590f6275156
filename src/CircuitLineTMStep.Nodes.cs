/*
 * Gives the circuit-line step an injected TmCircuitLineNode factory.
 */
using RouteCreator;
using Zenject;

public partial class CircuitLineTMStep
{
    [Inject]
    private TmCircuitLineNode.Factory _nodeFactory;
}
