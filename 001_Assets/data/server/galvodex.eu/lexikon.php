{
  "volcano": {"url": "volcano-1002", "title": "Volcano", "description": "Inside a stratovolcano.", "isFree": false, "category": "GALVODEX"},
  "giza": {"url": "pyramids-of-giza-1003", "title": "The pyramids of Giza", "description": "The tombs of the pharaohs.", "isFree": true, "category": "MOZ"}
}
