using System.Globalization;

namespace Core
{
    public interface IUpgrade
    {
        int Id { get; }

        string Name { get; }

        int Price { get; }

        // The character's speed is multiplied by it while the upgrade is active.
        double SpeedFactor { get; }

        // How many moves the upgrade stays active.
        int Moves { get; }
    }

    // An upgrade of the upgrade overview: id;name;price;speed factor;moves
    public class Upgrade : IUpgrade
    {
        #region fields

        public int Id { get; private set; }

        public string Name { get; private set; }

        public int Price { get; private set; }

        public double SpeedFactor { get; private set; }

        public int Moves { get; private set; }

        #endregion fields

        #region methods

        public Upgrade(string line)
        {
            var parts = line.Trim().Split(';');
            this.Id = int.Parse(parts[0]);
            this.Name = parts[1];
            this.Price = int.Parse(parts[2]);
            this.SpeedFactor = double.Parse(parts[3], CultureInfo.InvariantCulture);
            this.Moves = int.Parse(parts[4]);
        }

        #endregion methods
    }
}
