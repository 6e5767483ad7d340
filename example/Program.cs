using Example;

var game = new Game();
string line;
while ((line = System.Console.ReadLine()) != null && game.Do(line)) { }
game.Quit();
