// Stand-in for DravolorLib: CarsController imports this namespace and uses nothing in it.
namespace DravolorLib.Msg.Model { }
