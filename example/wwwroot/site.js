// Marks the page as loaded, to show the minified script ran.
document.addEventListener("DOMContentLoaded", function () {
    var heading = document.querySelector("h1");

    heading.title = "Loaded at " + new Date().toLocaleTimeString();
});
